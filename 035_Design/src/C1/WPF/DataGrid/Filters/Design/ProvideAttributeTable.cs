/*
 * Registers ProvideAttributeTable as the design-time metadata provider through the assembly-level
 * ProvideMetadata attribute. Its hook override passes grid filter type names to two base-class
 * helpers.
 */
using System;

using System.Windows;
using System.Windows.Controls;

// For type-metadata:
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.DataGrid.Filters.Design.ProvideAttributeTable))]

internal class VersionInfo
{
    /// <summary>
    /// A compile-time constant, so its value is fixed into any code that reads it when that code is
    /// built.
    /// </summary>
    internal const string Version = "20203.727";
}

namespace C1.WPF.DataGrid.Filters.Design
{
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        /// <summary>
        /// Types are named by string literals, so a renamed or misspelled type is not caught by the
        /// compiler.
        /// </summary>
        protected override void AttributeTableHook()
        {
            BasicBlendOnly("DataGridContentFilter");
            BasicBlendOnly("DataGridFilterList");
            BasicBlendOnly("DataGridComboBoxTextFilter");
            BasicBlendOnly("DataGridMultiLineDateTimeFilter");
            BasicBlendOnly("DataGridMultiLineNumericFilter");
            BasicBlendOnly("DataGridMultiLineTextFilter");
            
            // The remaining names go to NoBrowsable instead of BasicBlendOnly.
            NoBrowsable("DataGridFilterItem");
            NoBrowsable("DataGridMultiLineCombinationsItem");
            NoBrowsable("DataGridMultiLineDateTimeItem");
            NoBrowsable("DataGridMultiLineFilter");
            NoBrowsable("DataGridMultiLineItem");
            NoBrowsable("DataGridMultiLineNumericItem");
            NoBrowsable("DataGridMultiLineTextItem");
            NoBrowsable("DataGridFilterRowHeaderPresenter");
            NoBrowsable("DataGridFilterListPanel");
        }
    }
}
