using System;
using System.Globalization;
using C1.WPF.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
namespace C1.WPF.Pivot {
    using Grid = System.Windows.Controls.Grid;

    public partial class PivotFieldEditor : Control {
        
        internal Grid _elementRoot;
        
        internal const string RootElementName = "Root";
        
        internal PivotFilterEditor _elementFilterEditor;
        
        internal const string FilterEditorElementName = "FilterEditor";
        
        internal C1FormatEditor _elementFormatEditor;
        
        internal const string FormatEditorElementName = "FormatEditor";
        
        internal ComboBox _elementCmbWeight;
        
        internal const string CmbWeightElementName = "CmbWeight";
        
        internal C1.WPF.TabControl.C1TabControl _elementTab;
        
        internal const string TabElementName = "Tab";
        
        internal C1.WPF.TabControl.C1TabItem _elementTabFormat;
        
        internal const string TabFormatElementName = "TabFormat";
        
        internal C1.WPF.TabControl.C1TabItem _elementTabFilter;
        
        internal const string TabFilterElementName = "TabFilter";
        
        internal ListBox _elementListSubtotal;
        
        internal const string ListSubtotalElementName = "ListSubtotal";
        
        internal Button _elementBtnOk;
        
        internal const string BtnOkElementName = "BtnOk";
        
        internal Button _elementBtnCancel;
        
        internal const string BtnCancelElementName = "BtnCancel";
        
        internal TextBox _elementCaptionBox;
        
        internal const string CaptionBoxElementName = "CaptionBox";
        
        public override void OnApplyTemplate() {
            string errors = string.Empty;
            base.OnApplyTemplate();
            this._elementRoot = this.GetTemplateChild<System.Windows.Controls.Grid>(RootElementName, true, ref errors);
            this._elementFilterEditor = this.GetTemplateChild<PivotFilterEditor>(FilterEditorElementName, true, ref errors);
            this._elementFormatEditor = this.GetTemplateChild<C1FormatEditor>(FormatEditorElementName, true, ref errors);
            this._elementCmbWeight = this.GetTemplateChild<System.Windows.Controls.ComboBox>(CmbWeightElementName, true, ref errors);
            this._elementTab = this.GetTemplateChild<C1.WPF.TabControl.C1TabControl>(TabElementName, true, ref errors);
            this._elementTabFormat = this.GetTemplateChild<C1.WPF.TabControl.C1TabItem>(TabFormatElementName, true, ref errors);
            this._elementTabFilter = this.GetTemplateChild<C1.WPF.TabControl.C1TabItem>(TabFilterElementName, true, ref errors);
            this._elementListSubtotal = this.GetTemplateChild<System.Windows.Controls.ListBox>(ListSubtotalElementName, true, ref errors);
            this._elementBtnOk = this.GetTemplateChild<System.Windows.Controls.Button>(BtnOkElementName, true, ref errors);
            this._elementBtnCancel = this.GetTemplateChild<System.Windows.Controls.Button>(BtnCancelElementName, true, ref errors);
            this._elementCaptionBox = this.GetTemplateChild<System.Windows.Controls.TextBox>(CaptionBoxElementName, true, ref errors);
            if (!string.IsNullOrEmpty(errors)) {
                if (this.Template == null) {
                    return;
                }
                if (!ViewEx.IsDesignTime(this)) {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to PivotFieldEditor.\nDetails: {0}", errors));
                }
            } else {
                OnAfterApplyTemplate();
            }
        }
        
        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class {
            DependencyObject child = base.GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
            return child as T;
        }
        
        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class {
            object child = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, child, required, ref errors);
            return child as T;
        }
        
        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors) {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }
    }
}
