/*
 * Class-level attribute that names a ProviderInfoBase subclass. Its constructor instantiates that
 * type through a public parameterless constructor, and the cast throws if the type does not derive
 * from ProviderInfoBase.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Provider
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class ProviderInfoAttributeAttribute : Attribute
    {
        public ProviderInfoAttributeAttribute(Type providerInfoType)
        {
            this.ProviderInfo = (ProviderInfoBase)Activator.CreateInstance(providerInfoType);
        }

        public ProviderInfoBase ProviderInfo { get; private set; }
    }
}
