using System;

namespace C1.Win.Localization
{
    /// <summary>
    /// Marks a string property that the end user may localize.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false)]
    public sealed class EndUserLocalizeOptionsAttribute : Attribute
    {
    }
}
