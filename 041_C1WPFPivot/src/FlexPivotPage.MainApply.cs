/*
 * Connects FlexPivotPage to the named parts of its control template. OnApplyTemplate looks up each
 * part through a typed helper, and every lookup shares one error string. It then returns quietly,
 * throws, or hands over to OnAfterApplyTemplate, which wires events and bindings only when that
 * string is still empty. The resource helpers verify entries of a root element's Resources
 * dictionary in the same way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using C1.WPF.Chart;
using C1.WPF.Core;
using C1.WPF.Pivot.Resources;
using C1.WPF.Grid;
using C1.WPF.TabControl;
using C1.WPF.Ribbon;

namespace C1.WPF.Pivot
{
    partial class FlexPivotPage
    {
        /// <summary>
        /// Builds the visual tree from the template and connects the template parts.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Passed by reference to each lookup below, so all parts are checked and anything the
            // verifier records ends up in this one string before a decision is made.
            string errors = string.Empty;
            base.OnApplyTemplate();

            this._elementRoot = this.GetTemplateChild<System.Windows.Controls.Grid>(RootElementName, true, ref errors);
            this._elementFlexPivotPanel = this.GetTemplateChild<FlexPivotPanel>(FlexPivotPanelElementName, true, ref errors);
            this._elementFlexPivotGrid = this.GetTemplateChild<FlexPivotGrid>(FlexPivotGridElementName, true, ref errors);
            this._elementFlexPivotChart = this.GetTemplateChild<FlexPivotChart>(FlexPivotChartElementName, true, ref errors);
            this._elementRawDataGrid = this.GetTemplateChild<FlexGrid>(RawDataGridElementName, true, ref errors);
            this._elementMainMenu = this.GetTemplateChild<C1ToolStrip>(MainMenuElementName, true, ref errors);
            this._elementMenuPalette = this.GetTemplateChild<C1MenuTool>(MenuPaletteElementName, true, ref errors);
            this._elementMenuChartType = this.GetTemplateChild<C1MenuTool>(MenuChartTypeElementName, true, ref errors);
            this._elementMenuOpen = this.GetTemplateChild<C1ButtonTool>(MenuOpenElementName, true, ref errors);
            this._elementMenuSave = this.GetTemplateChild<C1ButtonTool>(MenuSaveElementName, true, ref errors);
            this._elementMenuUndo = this.GetTemplateChild<C1ButtonTool>(MenuUndoElementName, true, ref errors);
            this._elementMenuRedo = this.GetTemplateChild<C1ButtonTool>(MenuRedoElementName, true, ref errors);
            this._elementMenuPrint = this.GetTemplateChild<C1ButtonTool>(MenuPrintElementName, true, ref errors);
            this._elementMenuPrintOptions = this.GetTemplateChild<C1ButtonTool>(MenuPrintOptionsElementName, true, ref errors);
            // The eleven toggle tools and the grid and chart tab items are fetched with required
            // set to false, unlike the other parts.
            this._elementMenuTRGrand = this.GetTemplateChild<C1ToggleButtonTool>(MenuTRGrandElementName, false, ref errors);
            this._elementMenuTRSub = this.GetTemplateChild<C1ToggleButtonTool>(MenuTRSubElementName, false, ref errors);
            this._elementMenuTRNone = this.GetTemplateChild<C1ToggleButtonTool>(MenuTRNoneElementName, false, ref errors);
            this._elementMenuTCGrand = this.GetTemplateChild<C1ToggleButtonTool>(MenuTCGrandElementName, false, ref errors);
            this._elementMenuTCSub = this.GetTemplateChild<C1ToggleButtonTool>(MenuTCSubElementName, false, ref errors);
            this._elementMenuTCNone = this.GetTemplateChild<C1ToggleButtonTool>(MenuTCNoneElementName, false, ref errors);
            this._elementMenuZeros = this.GetTemplateChild<C1ToggleButtonTool>(MenuZerosElementName, false, ref errors);
            this._elementMenuTitle = this.GetTemplateChild<C1ToggleButtonTool>(MenuTitleElementName, false, ref errors);
            this._elementMenuGridlines = this.GetTemplateChild<C1ToggleButtonTool>(MenuGridlinesElementName, false, ref errors);
            this._elementMenuStacked = this.GetTemplateChild<C1ToggleButtonTool>(MenuStackedElementName, false, ref errors);
            this._elementMenuTotalsOnly = this.GetTemplateChild<C1ToggleButtonTool>(MenuTotalsOnlyElementName, false, ref errors);
            this._elementTab = this.GetTemplateChild<C1TabControl>(TabElementName, true, ref errors);
            this._elementTabGrid = this.GetTemplateChild<C1TabItem>(TabGridElementName, false, ref errors);
            this._elementTabChart = this.GetTemplateChild<C1TabItem>(TabChartElementName, false, ref errors);
            this._elementTabRawData = this.GetTemplateChild<C1TabItem>(TabRawDataElementName, true, ref errors);
            this._elementMenuExport = this.GetTemplateChild<C1ButtonTool>(MenuExportElementName, true, ref errors);

            // Three outcomes: no errors wires the page; errors with a null Template return
            // silently; errors at run time throw. Errors at design time with a template fall
            // through and leave the page unwired.
            if (!string.IsNullOrEmpty(errors))
            {
                // if any templateParts are missing, return without applying
                if (Template == null)
                {
                    // always return if Template is null -- can happen in VS design window
                    return;
                }
                else if (!ViewEx.IsDesignTime(this))
                {
                    // always throw if there are missing elements in released templates
                    throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Template cannot be applied to FlexPivotPage.\nDetails: {0}", errors));
                }
            }
            else
            {
                // Reached only on a clean lookup, because the wiring dereferences the part fields
                // directly.
                OnAfterApplyTemplate();
            }
        }

        /// <summary>
        /// Fetches the named element from the applied template and lets ApplyTemplateHelper check
        /// it against T and the required flag. The result is cast with as, so it is null when the
        /// part is absent or of another type.
        /// </summary>
        T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            var resource = this.GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, resource, required, ref errors);
            return resource as T;
        }

        /// <summary>
        /// Same pattern for an entry in root's Resources dictionary instead of a template part; the
        /// entry is cast to T with as, so a wrong type yields null.
        /// </summary>
        static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
        {
            var resource = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
            return resource as T;
        }

        /// <summary>
        /// Storyboard shorthand for the generic overload, reporting under the same "resource"
        /// label.
        /// </summary>
        static System.Windows.Media.Animation.Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<System.Windows.Media.Animation.Storyboard>(root, resourceName, required, ref errors);
        }
    }
}
