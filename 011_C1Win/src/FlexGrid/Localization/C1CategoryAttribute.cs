using System;
using System.Reflection;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Category attribute of the grid; the name is read from the grid's resources, with the given
    /// name as fallback.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal sealed class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
    {
        public C1CategoryAttribute(string categoryName)
            : base(typeof(C1.Win.FlexGrid.Properties.Resources), categoryName)
        {
        }
    }
}
