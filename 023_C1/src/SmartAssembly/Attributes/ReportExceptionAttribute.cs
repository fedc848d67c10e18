/*
 * Declares a sealed marker attribute without members, allowed once per method.
 */
using System;

namespace SmartAssembly.Attributes
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    internal sealed class ReportExceptionAttribute : Attribute
    {
        public ReportExceptionAttribute()
        {

        }
    }
}
