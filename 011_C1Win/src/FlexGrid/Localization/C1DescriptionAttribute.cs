using System;
using System.Reflection;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Description attribute of the grid; the text is read from the grid's resources under its key,
    /// with the given description as fallback.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal sealed class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
    {
        public C1DescriptionAttribute(string key, string description)
            : base(typeof(C1.Win.FlexGrid.Properties.Resources), key, description)
        {
        }
    }
}
