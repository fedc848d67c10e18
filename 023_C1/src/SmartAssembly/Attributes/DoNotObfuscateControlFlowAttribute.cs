/*
 * Declares a sealed marker attribute without members, allowed once on a class, struct, constructor
 * or method.
 */
using System;
namespace SmartAssembly.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false)]
    internal sealed class DoNotObfuscateControlFlowAttribute : Attribute
    {
        public DoNotObfuscateControlFlowAttribute()
        {

        }
    }
}
