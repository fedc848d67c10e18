/*
 * Builds the designer metadata table for the C1 WPF controls. The hook registers each control's
 * role, hides helper types and properties, groups properties into Property-window categories, and
 * sets descriptions, editors, type converters and the item types offered for new collection
 * entries. It also attaches design-time features. The nested classes are those features:
 * initializers that set default sizes or content when a control is created, a task provider that
 * selects a tab item, and parent adapters that decide which children a control accepts.
 * Registrations made before the host check apply to every host, while the block after it runs only
 * when the host is not Studio.
 */
using C1.Design;
using C1.WPF;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;
using Microsoft.VisualStudio.DesignTools.Extensibility.Model;
using Microsoft.VisualStudio.DesignTools.Extensibility.Interaction;
using Metadata = Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;
using Features = Microsoft.VisualStudio.DesignTools.Extensibility.Features;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.Design.ProvideAttributeTable))]

namespace C1.WPF.Design
{

	/// <summary>
	/// The assembly-level ProvideMetadata attribute above names this class, so its table is the one
	/// the design host loads for these controls.
	/// </summary>
	public class ProvideAttributeTable : ProvideAttributeTableBase
	{
		/// <summary>
		/// All metadata is registered in one pass. Order matters around the HostType check near the
		/// end: the Studio branch returns early, so any call placed after it never runs in Studio.
		/// </summary>
		protected override void AttributeTableHook()
		{
			// Dock Panel
			this.Panel("C1DockPanel");
			// C1Separator is registered here and again in the un-browsable group further down, so
			// it receives both registrations.
			this.BasicBlendOnly("C1Separator");

			// brush builder
			var commCategory = new CategoryAttribute("Common Properties");
			// commCategory, created just above, is a single CategoryAttribute instance that the
			// radial item registrations later reuse for every property they place in Common
			// Properties.
			this.Part("C1BrushBuilder");

            this.Main("C1Window", false);

			// panel
			this.Panel("C1WrapPanel");

			// watermark
			this.AddCustomAttributes("C1TextBoxBase", "IsWatermarked", new Attribute[] { BrowsableAttribute.No });
            // The same UntypedStringEditor pairing is repeated for Watermark on several controls
            // below, each time registered on that control's own type name, together with a Text
            // category.
            this.AddCustomAttributes("C1TextBoxBase", "Watermark", new Attribute[] { BrowsableAttribute.No, new EditorAttribute(typeof(C1.Design.UntypedStringEditor), typeof(Microsoft.VisualStudio.DesignTools.Extensibility.PropertyEditing.PropertyValueEditor)) });

            // masked textbox
            this.Main("C1MaskedTextBox");
            // ToolboxBrowsable and the description are type-level attributes, so this overload
            // takes no property name.
            this.AddCustomAttributes("C1MaskedTextBox", new Attribute[] { ToolboxBrowsableAttribute.Yes });
            this.AddCustomAttributes("C1MaskedTextBox", new Attribute[] { new DescriptionAttribute("Represents a control that uses a mask to prevent users from entering invalid data.") });
            // Value is shown read-only in the property grid, so it can be inspected there but not
            // edited.
            this.AddCustomAttributes("C1MaskedTextBox", "Value", new Attribute[] { ReadOnlyAttribute.Yes });
            // Mask, PromptChar and TextMaskFormat share the Format category, so these masking
            // settings appear together in the grid.
            this.AddCustomAttributes("C1MaskedTextBox", "Mask", new Attribute[] { new CategoryAttribute("Format") });
            this.AddCustomAttributes("C1MaskedTextBox", "PromptChar", new Attribute[] { new CategoryAttribute("Format") });
            this.AddCustomAttributes("C1MaskedTextBox", "TextMaskFormat", new Attribute[] { new CategoryAttribute("Format") });
            this.AddCustomAttributes("C1MaskedTextBox", "Watermark", new Attribute[] { new CategoryAttribute("Text") });

			// numeric
			this.Main("C1NumericBox");
			// The numeric box's properties are spread over Behavior, Text, Data and Appearance;
			// SelectionStart and SelectionLength are hidden from the grid.
			this.AddCustomAttributes("C1NumericBox", new Attribute[] { new DescriptionAttribute("Represents a numeric editor that allows you to display and edit numeric values in many formats.") });
			this.AddCustomAttributes("C1NumericBox", "SelectionStart", new Attribute[] { BrowsableAttribute.No });
			this.AddCustomAttributes("C1NumericBox", "SelectionLength", new Attribute[] { BrowsableAttribute.No });
            this.AddCustomAttributes("C1NumericBox", "Delay", new Attribute[] { new CategoryAttribute("Behavior") });
			this.AddCustomAttributes("C1NumericBox", "HandleUpDownKeys", new Attribute[] { new CategoryAttribute("Behavior") });
            this.AddCustomAttributes("C1NumericBox", "Interval", new Attribute[] { new CategoryAttribute("Behavior") });
            this.AddCustomAttributes("C1NumericBox", "Format", new Attribute[] { new CategoryAttribute("Text") });
			this.AddCustomAttributes("C1NumericBox", "IsReadOnly", new Attribute[] { new CategoryAttribute("Text") });
			this.AddCustomAttributes("C1NumericBox", "TextAlignment", new Attribute[] { new CategoryAttribute("Text") });
            // Watermark here combines a Text category with the untyped string editor in one
            // attribute array.
            this.AddCustomAttributes("C1NumericBox", "Watermark", new Attribute[] { new CategoryAttribute("Text"), new EditorAttribute(typeof(C1.Design.UntypedStringEditor), typeof(Microsoft.VisualStudio.DesignTools.Extensibility.PropertyEditing.PropertyValueEditor)) });
			this.AddCustomAttributes("C1NumericBox", "AllowNull", new Attribute[] { new CategoryAttribute("Data") });
			this.AddCustomAttributes("C1NumericBox", "Increment", new Attribute[] { new CategoryAttribute("Data") });
			this.AddCustomAttributes("C1NumericBox", "Minimum", new Attribute[] { new CategoryAttribute("Data") });
			this.AddCustomAttributes("C1NumericBox", "Maximum", new Attribute[] { new CategoryAttribute("Data") });
			this.AddCustomAttributes("C1NumericBox", "RangeValidationMode", new Attribute[] { new CategoryAttribute("Data") });
			this.AddCustomAttributes("C1NumericBox", "Value", new Attribute[] { new CategoryAttribute("Data") });
            this.AddCustomAttributes("C1NumericBox", "ShowButtons", new Attribute[] { new CategoryAttribute("Appearance") });

			// file picker
            this.Main("C1FilePicker");
			// SelectedFile, SelectedFiles and IsFocused are hidden, while the dialog options
			// Multiselect, Filter and FilterIndex are grouped under Behavior.
			this.AddCustomAttributes("C1FilePicker", new Attribute[] { new DescriptionAttribute("Represents a file picker that allows you to select one or more files and displays its names in a text box.") });
			this.AddCustomAttributes("C1FilePicker", "SelectedFile", new Attribute[] { BrowsableAttribute.No });
			this.AddCustomAttributes("C1FilePicker", "SelectedFiles", new Attribute[] { BrowsableAttribute.No });
			this.AddCustomAttributes("C1FilePicker", "IsFocused", new Attribute[] { BrowsableAttribute.No });
			this.AddCustomAttributes("C1FilePicker", "Multiselect", new Attribute[] { new CategoryAttribute("Behavior") });
			this.AddCustomAttributes("C1FilePicker", "Filter", new Attribute[] { new CategoryAttribute("Behavior") });
			this.AddCustomAttributes("C1FilePicker", "FilterIndex", new Attribute[] { new CategoryAttribute("Behavior") });
			this.AddCustomAttributes("C1FilePicker", "TextAlignment", new Attribute[] { new CategoryAttribute("Text") });
            this.AddCustomAttributes("C1FilePicker", "Watermark", new Attribute[] { new CategoryAttribute("Text"), new EditorAttribute(typeof(C1.Design.UntypedStringEditor), typeof(Microsoft.VisualStudio.DesignTools.Extensibility.PropertyEditing.PropertyValueEditor)) });
            // BrowseContent uses the untyped string editor, so the browse button's content can be
            // typed as plain text in the grid.
            this.AddCustomAttributes("C1FilePicker", "BrowseContent", new Attribute[] { new CategoryAttribute("Appearance"), new EditorAttribute(typeof(C1.Design.UntypedStringEditor), typeof(Microsoft.VisualStudio.DesignTools.Extensibility.PropertyEditing.PropertyValueEditor)) });
			this.AddCustomAttributes("C1FilePicker", "CornerRadius", new Attribute[] { new CategoryAttribute("Appearance") });

			// list box
			this.Main("C1ListBox", false);

			// The item and panel types that belong to the list box are registered next, using
			// Part, NoBrowsable and Main with an explicit boolean argument.
			this.Part("C1ListBoxItem", false);
			this.NoBrowsable("C1ListViewer", false);
			this.NoBrowsable("C1ListViewerPanel", false);
            this.NoBrowsable("C1TileListBoxPanel", false);
            this.NoBrowsable("C1ItemsControl",true);
			this.Main("C1TileListBox", false);

			this.AddCustomAttributes("C1ListBox", new Attribute[] { new DescriptionAttribute("Represents a list of items which can be zoomed.") });
			// NewItemTypesAttribute lists C1ListBoxItem as the type offered when a new entry is
			// added to Items in the collection editor.
			this.AddCustomAttributes("C1ListBox", "Items", new Attribute[] { new Metadata.NewItemTypesAttribute("C1.WPF.C1ListBoxItem") });
			// Sizing, preview, viewport and zoom settings all go into one Common category; only
			// the two scroll bar visibilities are placed under Appearance.
			this.AddCustomAttributes("C1ListBox", "ItemWidth", new Attribute[] { new CategoryAttribute("Common") });
			this.AddCustomAttributes("C1ListBox", "ItemHeight", new Attribute[] { new CategoryAttribute("Common") });
            this.AddCustomAttributes("C1ListBox", "PreviewItemTemplate", new Attribute[] { new CategoryAttribute("Common") });
			this.AddCustomAttributes("C1ListBox", "Orientation", new Attribute[] { new CategoryAttribute("Common") });
            this.AddCustomAttributes("C1ListBox", "RefreshWhileScrolling", new Attribute[] { new CategoryAttribute("Common") });
			this.AddCustomAttributes("C1ListBox", "ViewportGap", new Attribute[] { new CategoryAttribute("Common") });
            this.AddCustomAttributes("C1ListBox", "ViewportPreviewGap", new Attribute[] { new CategoryAttribute("Common") });
			this.AddCustomAttributes("C1ListBox", "Zoom", new Attribute[] { new CategoryAttribute("Common") });
			this.AddCustomAttributes("C1ListBox", "MinZoom", new Attribute[] { new CategoryAttribute("Common") });
			this.AddCustomAttributes("C1ListBox", "MaxZoom", new Attribute[] { new CategoryAttribute("Common") });
			this.AddCustomAttributes("C1ListBox", "ZoomMode", new Attribute[] { new CategoryAttribute("Common") });
			this.AddCustomAttributes("C1ListBox", "VerticalScrollBarVisibility", new Attribute[] { new CategoryAttribute("Appearance") });
			this.AddCustomAttributes("C1ListBox", "HorizontalScrollBarVisibility", new Attribute[] { new CategoryAttribute("Appearance") });

			// range slider
			this.Main("C1RangeSlider");
			// The two thumb values, LowerValue and UpperValue, sit with Minimum, Maximum and
			// ValueChange in Data; Delay and Interval go under Behavior.
			this.AddCustomAttributes("C1RangeSlider", new Attribute[] { new DescriptionAttribute("Enables the end-user to select two values from a range by moving two Thumb controls along a track.") });
			this.AddCustomAttributes("C1RangeSlider", "Delay", new Attribute[] { new CategoryAttribute("Behavior") });
			this.AddCustomAttributes("C1RangeSlider", "Interval", new Attribute[] { new CategoryAttribute("Behavior") });
			this.AddCustomAttributes("C1RangeSlider", "LowerValue", new Attribute[] { new CategoryAttribute("Data") });
			this.AddCustomAttributes("C1RangeSlider", "Minimum", new Attribute[] { new CategoryAttribute("Data") });
			this.AddCustomAttributes("C1RangeSlider", "Maximum", new Attribute[] { new CategoryAttribute("Data") });
			this.AddCustomAttributes("C1RangeSlider", "UpperValue", new Attribute[] { new CategoryAttribute("Data") });
			this.AddCustomAttributes("C1RangeSlider", "ValueChange", new Attribute[] { new CategoryAttribute("Data") });
			this.AddCustomAttributes("C1RangeSlider", "Orientation", new Attribute[] { new CategoryAttribute("Layout") });

            // hyperlink button
            this.Main("C1HyperlinkButton");
            // ClickMode is hidden from the grid for the hyperlink button.
            this.AddCustomAttributes("C1HyperlinkButton", "ClickMode", new Attribute[] { BrowsableAttribute.No });

            // hyperpanel
            this.Main("C1HyperPanel");
            // Every hyper panel property registered here is placed in the Layout category.
            this.AddCustomAttributes("C1HyperPanel", new Attribute[] { new DescriptionAttribute("Arranges child elements in a stack and applies a dynamic zoom effect to the elements near the mouse.") });
			this.AddCustomAttributes("C1HyperPanel", "ApplyOpacity", new Attribute[] { new CategoryAttribute("Layout") });
			this.AddCustomAttributes("C1HyperPanel", "Center", new Attribute[] { new CategoryAttribute("Layout") });
			this.AddCustomAttributes("C1HyperPanel", "Distribution", new Attribute[] { new CategoryAttribute("Layout") });
			this.AddCustomAttributes("C1HyperPanel", "HorizontalContentAlignment", new Attribute[] { new CategoryAttribute("Layout") });
			this.AddCustomAttributes("C1HyperPanel", "MinElementScale", new Attribute[] { new CategoryAttribute("Layout") });
			this.AddCustomAttributes("C1HyperPanel", "Orientation", new Attribute[] { new CategoryAttribute("Layout") });
			this.AddCustomAttributes("C1HyperPanel", "VerticalContentAlignment", new Attribute[] { new CategoryAttribute("Layout") });

			// drop down buttons
            this.Main("C1SplitButton", false);
            // The three drop-down controls are registered here for all hosts; their
            // DropDownButtonInitializer feature is attached only in the non-Studio block at the
            // end.
            this.Main("C1DropDown", false);
            this.Main("C1DropDownButton", false);
            this.AddCustomAttributes("C1DropDown", new Attribute[] { new DescriptionAttribute("Provides a generic drop-down control with an arbitrary content.") });
            this.AddCustomAttributes("C1DropDown", "DropDownDirection", new Attribute[] { new CategoryAttribute("Layout") });
            this.AddCustomAttributes("C1DropDown", "DropDownHeight", new Attribute[] { new CategoryAttribute("Layout") });
            this.AddCustomAttributes("C1DropDown", "DropDownWidth", new Attribute[] { new CategoryAttribute("Layout") });

			// C1TabControl gets its Studio and Blend features in stages: C1TabControlInitializer
			// here for all hosts, and ItemsControlInitializer plus TabParentAdapter only in the
			// non-Studio block.
			this.Main("C1TabControl");

			// C1TabControlInitializer adds one default tab when an empty C1TabControl is created.
			this.AddCustomAttributes("C1TabControl", new Attribute[] { new Features.FeatureAttribute(typeof(C1TabControlInitializer)) });
			// The task provider is attached to C1TabItem, so selecting a tab item on the design
			// surface makes it the parent's selected tab.
			this.AddCustomAttributes("C1TabItem", new Attribute[] { new Features.FeatureAttribute(typeof(TabItemPrimarySelectionTaskProvider)) });

			// Items is made browsable, placed under Data, and offers C1TabItem as the type for new
			// entries.
			this.AddCustomAttributes("C1TabControl", "Items", new Attribute[] { 
                BrowsableAttribute.Yes,
                new CategoryAttribute("Data"),
                new Metadata.NewItemTypesAttribute("C1.WPF.C1TabItem")
            });
            // SelectedContent is hidden from the grid.
            this.AddCustomAttributes("C1TabControl", "SelectedContent", new Attribute[] {  BrowsableAttribute.No });

			// combobox
			this.Main("C1ComboBox");

			// Items is made browsable under Data and offers C1ComboBoxItem for new entries.
			this.AddCustomAttributes("C1ComboBox", "Items", new Attribute[] {
                BrowsableAttribute.Yes,
                new CategoryAttribute("Data"),
                new Metadata.NewItemTypesAttribute("C1.WPF.C1ComboBoxItem")
            });
            // Unlike the other Watermark registrations, this EditorAttribute names the editor and
            // its base type by string rather than by Type.
            this.AddCustomAttributes("C1ComboBox", "Watermark", new Attribute[] { new CategoryAttribute("Text"), new EditorAttribute("UntypedStringEditor", "PropertyValueEditor") });

			// -----------Radial Panel--------
			this.Panel("C1RadialPanel");

			// Header is registered in two calls, one adding the shared Common Properties category
			// and one adding StringConverter, so Header can be entered as text in the grid.
			this.Part("C1RadialMenuItem");
			this.AddCustomAttributes("C1RadialMenuItem", "Header", new Attribute[] { commCategory });
			this.AddCustomAttributes("C1RadialMenuItem", "Header", new Attribute[] { new TypeConverterAttribute(typeof(System.ComponentModel.StringConverter)) });

			this.AddCustomAttributes("C1RadialMenuItem", "Icon", new Attribute[] { commCategory });
			this.AddCustomAttributes("C1RadialMenuItem", "ToolTip", new Attribute[] { commCategory });
			this.AddCustomAttributes("C1RadialMenuItem", "ToolTip", new Attribute[] { new TypeConverterAttribute(typeof(System.ComponentModel.StringConverter)) });
			// New submenu entries may be either another C1RadialMenuItem or a C1RadialColorItem.
			this.AddCustomAttributes("C1RadialMenuItem", "Items", new Attribute[] { new Metadata.NewItemTypesAttribute(
				new string[]{
                    "C1.WPF.C1RadialMenuItem",
                    "C1.WPF.C1RadialColorItem"
			})});
			// CheckArc, OuterArc and ExpandArc are marked DesignerSerializationVisibility.Hidden,
			// so the designer does not write them to XAML.
			this.AddCustomAttributes("C1RadialMenuItem", "CheckArc", new Attribute[] { new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden) });
			this.AddCustomAttributes("C1RadialMenuItem", "OuterArc", new Attribute[] { new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden) });
			this.AddCustomAttributes("C1RadialMenuItem", "ExpandArc", new Attribute[] { new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden) });

			// ColorItem
			this.Part("C1RadialColorItem");
			// Header and Icon are hidden at design time on color items; Brush, Color and ToolTip
			// are placed in Common Properties and given StringConverter.
			this.AddCustomAttributes("C1RadialColorItem", "Header", new Attribute[] { new DesignTimeVisibleAttribute(false) });
			this.AddCustomAttributes("C1RadialColorItem", "Icon", new Attribute[] { new DesignTimeVisibleAttribute(false) });
			this.AddCustomAttributes("C1RadialColorItem", "Brush", new Attribute[] { commCategory });
			this.AddCustomAttributes("C1RadialColorItem", "Brush", new Attribute[] { new TypeConverterAttribute(typeof(System.ComponentModel.StringConverter)) });
			this.AddCustomAttributes("C1RadialColorItem", "Color", new Attribute[] { commCategory });
			this.AddCustomAttributes("C1RadialColorItem", "Color", new Attribute[] { new TypeConverterAttribute(typeof(System.ComponentModel.StringConverter)) });
			this.AddCustomAttributes("C1RadialColorItem", "ToolTip", new Attribute[] { commCategory });
			this.AddCustomAttributes("C1RadialColorItem", "ToolTip", new Attribute[] { new TypeConverterAttribute(typeof(System.ComponentModel.StringConverter)) });
			// New entries under a color item are offered as a Brush or a Color.
			this.AddCustomAttributes("C1RadialColorItem", "Items", new Attribute[] { new Metadata.NewItemTypesAttribute(
				new string[]{
						"System.Windows.Media.Brush",
						"System.Windows.Media.Color"
			})});

			// The radial slider and numeric item are registered with Part, like the other radial
			// items.
			this.Part("C1RadialSlider");

			// RadialNumericItem
			this.Part("C1RadialNumericItem");
			// As with the color item, Header and Icon are hidden at design time; the value range,
			// interval and angle settings go under Common Properties.
			this.AddCustomAttributes("C1RadialNumericItem", "Header", new Attribute[] { new DesignTimeVisibleAttribute(false) });
			this.AddCustomAttributes("C1RadialNumericItem", "Icon", new Attribute[] { new DesignTimeVisibleAttribute(false) });
			this.AddCustomAttributes("C1RadialNumericItem", "Value", new Attribute[] { commCategory });
			this.AddCustomAttributes("C1RadialNumericItem", "Minimum", new Attribute[] { commCategory });
			this.AddCustomAttributes("C1RadialNumericItem", "Maximum", new Attribute[] { commCategory });
			this.AddCustomAttributes("C1RadialNumericItem", "Interval", new Attribute[] { commCategory });
			this.AddCustomAttributes("C1RadialNumericItem", "GaugeStartAngle", new Attribute[] { commCategory });
			this.AddCustomAttributes("C1RadialNumericItem", "MarkStartAngle", new Attribute[] { commCategory });
			this.AddCustomAttributes("C1RadialNumericItem", "MarkEndAngle", new Attribute[] { commCategory });
			// PointerStyle and MarkStyle are marked as Advanced, so the grid treats them as
			// advanced properties.
			this.AddCustomAttributes("C1RadialNumericItem", "PointerStyle", new Attribute[] { new EditorBrowsableAttribute(EditorBrowsableState.Advanced) });
			this.AddCustomAttributes("C1RadialNumericItem", "MarkStyle", new Attribute[] { new EditorBrowsableAttribute(EditorBrowsableState.Advanced) });
			this.AddCustomAttributes("C1RadialNumericItem", "ToolTip", new Attribute[] { commCategory });
			this.AddCustomAttributes("C1RadialNumericItem", "ToolTip", new Attribute[] { new TypeConverterAttribute(typeof(System.ComponentModel.StringConverter)) });
			// New entries under a numeric item are offered as System.Double values.
			this.AddCustomAttributes("C1RadialNumericItem", "Items", new Attribute[] { new Metadata.NewItemTypesAttribute(
				"System.Double"
			)});

			// These three presenter types are passed to NoBrowsable here and again in the
			// un-browsable group below.
			this.NoBrowsable("C1RadialColorItemsPresenter");
			this.NoBrowsable("C1RadialMenuItemsPresenter");
			this.NoBrowsable("C1RadialBackgroundPresenter");

			// The radial menu itself only offers C1RadialMenuItem for new entries, while menu
			// items also accept color items.
			this.Main("C1RadialMenu");
			this.AddCustomAttributes("C1RadialMenu", "Items", new Attribute[] { new Metadata.NewItemTypesAttribute(
				"C1.WPF.C1RadialMenuItem"
			)});

            // TreeView
            this.Main("C1TreeView");
            // AboutContextMenuProvider is attached to C1TreeViewItem, the item type, and not to
            // C1TreeView; tree view items are offered as new entries of C1TreeView.Items.
            this.AddCustomAttributes("C1TreeViewItem", new Attribute[] { new Features.FeatureAttribute(typeof(AboutContextMenuProvider)) });
            this.AddCustomAttributes("C1TreeView", "Items", new Attribute[] { new Metadata.NewItemTypesAttribute("C1.WPF.C1TreeViewItem") });

            // Scroll viewer
            this.Main("C1ScrollViewer");

            // Progress bar components
            this.Main("C1ProgressBar");
            // The progress indicator is registered alongside the progress bar.
            this.Main("C1ProgressIndicator");

            // menu 
            this.Main("C1Menu");
            // C1MenuItem is registered with Part here for all hosts, but the non-Studio block
            // below also passes it to NoBrowsable.
            this.Part("C1MenuItem");

            // StringConverter lets Header be entered as plain text.
            this.AddCustomAttributes("C1MenuItem", "Header", new Attribute[] { new TypeConverterAttribute(typeof(System.ComponentModel.StringConverter)) });
			// Menu items and the menu itself offer the same two new item types, C1MenuItem and
			// C1Separator, so nested submenus and separators can be added at either level.
			this.AddCustomAttributes("C1MenuItem", "Items", new Attribute[] { new Metadata.NewItemTypesAttribute(
                    new string[]{
                        "C1.WPF.C1MenuItem",
                        "C1.WPF.C1Separator"
            })});
            this.AddCustomAttributes("C1Menu", "Items", new Attribute[] { new Metadata.NewItemTypesAttribute(
                    new string[]{
                        "C1.WPF.C1MenuItem",
                        "C1.WPF.C1Separator"
            })});

            // un-browsable
            this.NoBrowsable("C1Icon");
            // Helper types that are not meant for direct use are passed to NoBrowsable; several
            // also appear in earlier calls above.
            this.NoBrowsable("C1TextBoxBase");
            this.NoBrowsable("C1LayoutTransformer");
            this.NoBrowsable("C1HierarchicalPresenter");
            this.NoBrowsable("C1TabPanel");
            this.NoBrowsable("C1Separator");
            this.NoBrowsable("C1TabItemPresenter");
            this.NoBrowsable("C1LinePanel");
            this.NoBrowsable("C1TabItemBorder");
            this.NoBrowsable("C1ValidationDecorator");
            this.NoBrowsable("ScrollViewerTouchBehavior");
            this.NoBrowsable("ScrollViewerContentPresenterClip");
            this.NoBrowsable("ScrollViewerCornerRadiusBase");
            this.NoBrowsable("ScrollViewerCornerRadiusBuilder");
            this.NoBrowsable("ScrollBarCornerRadiusBuilder");

            // C1HeaderedItemsControl is passed to NoBrowsable on its own.
            this.NoBrowsable("C1HeaderedItemsControl");

            // The tree view's line, expander and panel helpers are passed to NoBrowsable.
            this.NoBrowsable("C1TreeViewLine");
            this.NoBrowsable("C1TreeViewLinePanel");
            this.NoBrowsable("C1TreeViewExpandButton");
            this.NoBrowsable("C1TreeViewPanel");

            // These presenter calls repeat the three radial presenter registrations made earlier.
            this.NoBrowsable("C1RadialBackgroundPresenter");
            this.NoBrowsable("C1RadialColorItemsPresenter");
            this.NoBrowsable("C1RadialMenuItemsPresenter");
            // C1LayoutRounder is hidden with the presenters.
            this.NoBrowsable("C1LayoutRounder");

            // C1TabItem is passed to NoBrowsable here, after it already received the selection
            // task provider and, as C1TabControl's new item type, is still offered in the Items
            // editor.
            this.NoBrowsable("C1HeaderedContentControl");
            this.NoBrowsable("C1SlideContentControl");
            this.NoBrowsable("C1TabItem");
            // Studio
            if (HostType == VSHost.Studio)
            {
                // In Studio these three types are marked browsable; outside Studio the same three
                // are hidden instead, just below.
                this.AddCustomAttributes("C1MessageBoxContent", new Attribute[] { BrowsableAttribute.Yes });
                this.AddCustomAttributes("SmallShapePresenter", new Attribute[] { BrowsableAttribute.Yes });
                this.AddCustomAttributes("C1TextEditableContentControl", new Attribute[] { BrowsableAttribute.Yes });
                // Returning here skips every registration below, so the Blend-side features and
                // the extra hidden types are never added in Studio.
                return;
            }

            // Blend
            this.NoBrowsable("C1MessageBoxContent");
            // SmallShapePresenter and C1TextEditableContentControl are hidden outside Studio, the
            // reverse of the Studio branch.
            this.NoBrowsable("SmallShapePresenter");
            this.NoBrowsable("C1TextEditableContentControl");
            // C1MenuItem and C1ListViewerItem are hidden only outside Studio.
            this.NoBrowsable("C1MenuItem");
            this.NoBrowsable("C1ListViewerItem");

			// Outside Studio the tab control also gets the default 200 by 100 size from
			// ItemsControlInitializer and TabParentAdapter for child placement, on top of
			// C1TabControlInitializer.
			this.AddCustomAttributes("C1TabControl", new Attribute[] { new Features.FeatureAttribute(typeof(ItemsControlInitializer)) });
            this.AddCustomAttributes("C1TabControl", new Attribute[] { new Features.FeatureAttribute(typeof(TabParentAdapter)) });
			// C1TabItemInitializer clears any Height and Width set on a new tab item.
			this.AddCustomAttributes("C1TabItem", new Attribute[] { new Features.FeatureAttribute(typeof(C1TabItemInitializer)) });

			// Content Control
			this.AddCustomAttributes("C1HeaderedContentControl", new Attribute[] { new Features.FeatureAttribute(typeof(ContentControlParentAdapter)) });
			// Header uses the untyped string editor, and ContentControlParentAdapter together with
			// ContentControlInitializer set up new headered content controls outside Studio.
			this.AddCustomAttributes("C1HeaderedContentControl", "Header", new Attribute[] { new EditorAttribute(typeof(C1.Design.UntypedStringEditor), typeof(Microsoft.VisualStudio.DesignTools.Extensibility.PropertyEditing.PropertyValueEditor)) });
			// ContentControlInitializer leaves Content explicitly set to null on a new control.
			this.AddCustomAttributes("C1HeaderedContentControl", new Attribute[] { new Features.FeatureAttribute(typeof(ContentControlInitializer)) });

			// Combobox
			this.NoBrowsable("C1ComboBoxItem");
			// The combo box gets an adapter that accepts only C1ComboBoxItem children and reports
			// no selected item, plus a 23 by 120 default size.
			this.AddCustomAttributes("C1ComboBox", new Attribute[] { new Features.FeatureAttribute(typeof(ComboBoxParentAdapter)) });
			this.AddCustomAttributes("C1ComboBox", new Attribute[] { new Features.FeatureAttribute(typeof(ComboBoxInitializer)) });
			// New combo box items have their size and alignment cleared.
			this.AddCustomAttributes("C1ComboBoxItem", new Attribute[] { new Features.FeatureAttribute(typeof(ComboBoxItemInitializer)) });

            // TreeView
            this.NoBrowsable("C1TreeViewItem");
            // The tree view reuses ItemsControlInitializer, so new tree views start at 200 by 100.
            this.AddCustomAttributes("C1TreeView", new Attribute[] { new Features.FeatureAttribute(typeof(ItemsControlInitializer)) });

            // drop down buttons
            this.AddCustomAttributes("C1DropDown", new Attribute[] { new Features.FeatureAttribute(typeof(DropDownButtonInitializer)) });
            // All three drop-down controls share DropDownButtonInitializer, so each starts at 100
            // by 50.
            this.AddCustomAttributes("C1SplitButton", new Attribute[] { new Features.FeatureAttribute(typeof(DropDownButtonInitializer)) });
            this.AddCustomAttributes("C1DropDownButton", new Attribute[] { new Features.FeatureAttribute(typeof(DropDownButtonInitializer)) });
        
        }

		// Support Classes

		#region -------------- Side Feature Bloc --------------

		// Tab Controls
		private class C1TabControlInitializer : DefaultInitializer
		{
			/// <summary>
			/// Adds a single default tab when a tab control is created empty. The short type name
			/// is the text after the last dot of the full name, for example
			/// "C1.WPF.C1DockTabControl" gives "C1DockTabControl", and that type is skipped. With
			/// no dot, LastIndexOf returns -1 and the whole string is used.
			/// </summary>
			public override void InitializeDefaults(ModelItem tabControl, EditingContext context)
			{
				var id = tabControl.ItemType.ToString();
				var name = id.Substring(id.LastIndexOf('.') + 1);

				if (name.Equals("C1DockTabControl")) return;
				// An existing item means the control already has content, so no default tab is
				// added and repeated initialization cannot stack extra tabs.
				if (tabControl.Content.Collection.Count > 0) return;

				TypeIdentifier itemType = new TypeIdentifier("C1.WPF.C1TabItem");

				var tabItem = ModelFactory.CreateItem(context, itemType);
				// The header is set through a PropertyIdentifier bound to the C1TabItem type, and
				// the item is added to the Content collection only after its header is set.
				tabItem.Properties[new PropertyIdentifier(itemType, "Header")].SetValue("TabItem");

				tabControl.Content.Collection.Add(tabItem);
			}
		}

		class TabItemPrimarySelectionTaskProvider : PrimarySelectionTaskProvider
		{
			/// <summary>
			/// Runs when an item becomes the primary selection. The control types are looked up by
			/// simple name in the assembly returned by GetC1ControlAssembly on every activation.
			/// The selection is forwarded only when the parent's type, found by name, derives from
			/// C1TabControl, and then only when parent and item are exactly C1TabControl and
			/// C1TabItem, so subclasses pass the first check but not the second.
			/// </summary>
			protected override void Activate(ModelItem item)
			{
				base.Activate(item);
				Assembly c1Controls = GetC1ControlAssembly(this.GetType().Assembly);
				Type c1TabControlType = c1Controls.DefinedTypes.FirstOrDefault(t => t.Name == "C1TabControl");
				Type c1TabItemType = c1Controls.DefinedTypes.FirstOrDefault(t => t.Name == "C1TabItem");
				// A top-level item has no parent to update, so nothing happens.
				if (item.Parent == null)
					return;
				var parentT = c1Controls.DefinedTypes.FirstOrDefault(t => t.Name == ((TypeIdentifier)item.Parent.ItemType).Name);
				if (parentT == null || !c1TabControlType.IsAssignableFrom(parentT))
					return;
				if (item.Parent.ItemType.FullName == c1TabControlType.FullName &&
					item.ItemType.FullName == c1TabItemType.FullName)
				{
					// Setting SelectedItem on the parent model item makes the selected tab the one
					// shown on the design surface.
					item.Parent.Properties["SelectedItem"].SetValue(item);
				}
			}
		}

		#endregion

		#region ---------------- Side Parent Adapter -------------------

		class TabParentAdapter : ItemsControlParentAdapter<ItemsControl>
		{
			/// <summary>
			/// Only an exact C1TabControl instance reports a selection; any other ItemsControl,
			/// including a subclass, returns null. The control type is resolved by name at run
			/// time, and dynamic binding reads SelectedItem against that type.
			/// </summary>
			protected override object FindSelectedItem(ItemsControl itemControl)
			{
				Assembly dock = GetC1ControlAssembly(this.GetType().Assembly);
				var tabControlType = dock.DefinedTypes.FirstOrDefault(t => t.Name == "C1TabControl");
				if (itemControl.GetType() != tabControlType)
				{
					return null;
				}
				dynamic tabControl = Convert.ChangeType(itemControl, tabControlType);
				return tabControl.SelectedItem;
			}

			/// <summary>
			/// A child is accepted when its type is C1TabItem or derives from it; the C1TabItem
			/// type is found by name in the controls assembly on every call.
			/// </summary>
			protected override bool IsItemAssignableFrom(Type childType)
			{
				Assembly dock = GetC1ControlAssembly(this.GetType().Assembly);
				var tabItemType = dock.DefinedTypes.FirstOrDefault(t => t.Name == "C1TabItem");
				return tabItemType.IsAssignableFrom(childType);
			}
		}

        #endregion

        #region -------------- Side Feature Bloc --------------

        /// <summary>
        /// Gives a newly created items control a fixed 200 wide by 100 tall size after the base
        /// defaults run.
        /// </summary>
        class ItemsControlInitializer : DefaultInitializer
		{

			#region IInitializer Members

			public override void InitializeDefaults(ModelItem item)
			{
				base.InitializeDefaults(item);

				item.Properties["Height"].SetValue(100.0);
				item.Properties["Width"].SetValue(200.0);
			}
			#endregion
		}

		/// <summary>
		/// Clears any Height and Width on a new item after the base defaults, so the item has no
		/// local size set.
		/// </summary>
		class ItemInitializer<TItem> : DefaultInitializer
		{
			public override void InitializeDefaults(ModelItem item)
			{
				base.InitializeDefaults(item);

				item.Properties["Height"].ClearValue();
				item.Properties["Width"].ClearValue();
			}
		}

		/// <summary>
		/// Does the same clearing for tab items: after the base defaults, local Height and Width
		/// are removed.
		/// </summary>
		class C1TabItemInitializer : DefaultInitializer
		{
			public override void InitializeDefaults(ModelItem item)
			{
				base.InitializeDefaults(item);

				item.Properties["Height"].ClearValue();
				item.Properties["Width"].ClearValue();
			}
		}

		/// <summary>
		/// Sets Content to null after the base defaults. The property name is taken from
		/// ContentControl.ContentProperty rather than written out as a string.
		/// </summary>
		class ContentControlInitializer : DefaultInitializer
		{
			public override void InitializeDefaults(ModelItem item)
			{
				base.InitializeDefaults(item);

				item.Properties[ContentControl.ContentProperty.Name].SetValue(null);
			}
		}

		#endregion

		#region ---------------- Side Parent Adapter -------------------

		class ComboBoxParentAdapter : ItemsControlParentAdapter<ItemsControl>
		{
			/// <summary>
			/// Always returns null, so this adapter never reports a selected combo item.
			/// </summary>
			protected override object FindSelectedItem(ItemsControl itemControl)
			{
				return null;
			}

			/// <summary>
			/// A child is accepted only when it is C1ComboBoxItem or derives from it, with the type
			/// looked up by name on each call.
			/// </summary>
			protected override bool IsItemAssignableFrom(Type childType)
			{
				Assembly com = GetC1ControlAssembly(this.GetType().Assembly);
				var comboItemType = com.DefinedTypes.FirstOrDefault(t => t.Name == "C1ComboBoxItem");
				return comboItemType.IsAssignableFrom(childType);
			}
		}

        #endregion

        #region combo

        /// <summary>
        /// New combo boxes start at 120 wide by 23 tall after the base defaults.
        /// </summary>
        class ComboBoxInitializer : DefaultInitializer
		{
			#region IInitializer Members

			public override void InitializeDefaults(ModelItem item)
			{
				base.InitializeDefaults(item);
				item.Properties["Height"].SetValue(23.0);
				item.Properties["Width"].SetValue(120.0);
			}
			#endregion
		}

		/// <summary>
		/// Clears size and both alignments on a new combo item after the base defaults, leaving
		/// none of the four set locally.
		/// </summary>
		class ComboBoxItemInitializer : DefaultInitializer
		{
			public override void InitializeDefaults(ModelItem item)
			{
				base.InitializeDefaults(item);

				item.Properties["Height"].ClearValue();
				item.Properties["Width"].ClearValue();
				item.Properties["HorizontalAlignment"].ClearValue();
				item.Properties["VerticalAlignment"].ClearValue();
			}
		}

        #endregion

        /// <summary>
        /// New drop-down, split and drop-down buttons start at 100 wide by 50 tall; these values
        /// are set after the base defaults, so they replace any default size the base sets.
        /// </summary>
        class DropDownButtonInitializer : DefaultInitializer
        {
            #region IInitializer Members

            public override void InitializeDefaults(ModelItem item)
            {
                base.InitializeDefaults(item);
                item.Properties["Height"].SetValue(50.0);
                item.Properties["Width"].SetValue(100.0);
            }
            #endregion
        }
    }
}
