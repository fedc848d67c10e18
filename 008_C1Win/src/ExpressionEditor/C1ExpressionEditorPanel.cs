using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using C1.ExpressionEditor.Engine;
using C1.Framework;
using C1.Util.Licensing;
using C1.Win.ExpressionEditor.Design;
using C1.Win.ExpressionEditor.UI;
using C1.Win.Themes.Shared;

namespace C1.Win.ExpressionEditor
{
	/// <summary>
	/// A panel of buttons for the expression editor it is bound to: a row of operators, a row of
	/// item categories, the items of the chosen category (fields, constants or functions) and the
	/// description of the last item used. A button inserts its item into the editor.
	/// </summary>
	[Designer(typeof(C1ExpressionEditorPanelDesigner))]
	[ToolboxItem(true)]
	public class C1ExpressionEditorPanel : XView
	{
		private static readonly ItemType[] s_defaultCategories =
		{
			ItemType.Field, ItemType.Constant, ItemType.AggregateFuncs, ItemType.TextFuncs, ItemType.DateTimeFuncs,
			ItemType.LogicalFuncs, ItemType.MathFuncs, ItemType.ConvertFuncs
		};

		// all set in Initialize: the constructor runs it behind the licence check
		private C1ExpressionEditor _editor;
		private PanelThemeProvider _themeProvider;
		private List<ItemType> _categories;
		private ItemType _category;
		private StackPanel _operands;
		private StackPanel _categoryButtons;
		private StackPanel _items;
		private ThemedScrollBarPanel _scrollPanel;
		private TextElement _description;

		/// <summary>
		/// Creates a panel.
		/// </summary>
		public C1ExpressionEditorPanel()
		{
			ProviderInfo.Validate(typeof(C1ExpressionEditorPanel), this);
			Initialize();
		}

		internal void Initialize()
		{
			_themeProvider = new PanelThemeProvider();
			_categories = new List<ItemType>(s_defaultCategories);
			_category = ItemType.Field;
			_operands = new StackPanel(true);
			_categoryButtons = new StackPanel(true);
			_items = new StackPanel(false);
			_scrollPanel = new ThemedScrollBarPanel { ContentElement = _items };
			_description = new TextElement(new Style(), string.Empty);
			var root = new StackPanel(false);
			root.Children.Add(_operands);
			root.Children.Add(_categoryButtons);
			root.Children.Add(_scrollPanel);
			root.Children.Add(_description);
			Element = root;
			_themeProvider.ThemeChanged += (s, e) => UpdateButtons();
			Size = new Size(300, 200);
			UpdateButtons();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _themeProvider != null)
			{
				ExpressionEditor = null;
				_themeProvider.Dispose();
				_themeProvider = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets or sets the editor the panel inserts into.
		/// </summary>
		[DefaultValue(null)]
		public C1ExpressionEditor ExpressionEditor
		{
			get { return _editor; }
			set
			{
				if (_editor != null)
					_editor.ItemsChanged -= Editor_ItemsChanged;
				_editor = value;
				if (_editor != null)
					_editor.ItemsChanged += Editor_ItemsChanged;
				UpdateButtons();
			}
		}

		/// <summary>
		/// Gets the categories of items the panel offers, in order.
		/// </summary>
		[Editor(typeof(ExpressionItemCategoriesCollectionUITypeEditor), typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public List<ItemType> Categories
		{
			get { return _categories; }
		}

		private void Editor_ItemsChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		[System.Reflection.Obfuscation(Exclude = true)]
		internal bool ShouldSerializeCategories()
		{
			return !_categories.SequenceEqual(s_defaultCategories);
		}

		/// <summary>
		/// Restores the default categories (the collection editor's reset button calls it).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true)]
		internal void ResetCategories()
		{
			_categories.Clear();
			_categories.AddRange(s_defaultCategories);
			UpdateButtons();
		}

		/// <summary>
		/// Gets the theme the panel paints with.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExpressionEditorPanelTheme Theme
		{
			get { return _themeProvider.CurrentTheme; }
		}

		/// <summary>
		/// Applies a theme (such as a C1Theme) to the panel's styles and scroll bars; null restores
		/// the default styles.
		/// </summary>
		public void ThemeChanged(object theme)
		{
			if (theme == null)
			{
				Theme.Reset();
				return;
			}
			var proxy = new C1ThemeProxy(theme);
			StyleThemeLoader.Apply(proxy, Theme);
			new ScrollBarThemeLoader(proxy).ApplyScrollBarsTheme(new[] { _scrollPanel });
			UpdateButtons();
		}

		/// <summary>
		/// Shows the about box.
		/// </summary>
		public void ShowAboutBox()
		{
			ProviderInfo.ShowAboutBox(this);
		}

		internal StackPanel OperandsPanel
		{
			get { return _operands; }
		}

		internal StackPanel CategoriesPanel
		{
			get { return _categoryButtons; }
		}

		internal StackPanel ItemsPanel
		{
			get { return _items; }
		}

		internal TextElement Description
		{
			get { return _description; }
		}

		/// <summary>
		/// Builds the buttons from the editor's items and the current styles.
		/// </summary>
		internal void UpdateButtons()
		{
			var theme = Theme;
			var items = _editor == null ? new List<ExpressionItem>() : _editor.Model.ExpressionItemsHonorAliases.ToList();
			FillButtons(_operands, items.Where(i => i.ItemType == ItemType.Operator), theme.Operands, i => Insert(i));
			_categoryButtons.Children.Clear();
			foreach (var category in _categories)
			{
				var c = category;
				var image = ImageWorkerService.GetImageFromResource(c == ItemType.Field || c == ItemType.Constant ? c + ".png" : "Function.png");
				var button = new ButtonElement(NewStyle(theme.ImageButton), image, c.ToString().Replace("Funcs", string.Empty));
				button.Click += (s, e) => { _category = c; UpdateButtons(); };
				_categoryButtons.Children.Add(button);
			}
			_scrollPanel.Style = NewStyle(theme.ButtonPanel);
			FillButtons(_items, items.Where(i => i.ItemType == _category), theme.ButtonPanel, i => Insert(i));
			theme.Description.ApplyToStyle(_description.Style);
			Invalidate();
		}

		private static Style NewStyle(C1.Win.Themes.BaseC1FrameworkStyle themeStyle)
		{
			var style = new Style();
			themeStyle.ApplyToStyle(style);
			return style;
		}

		private static void FillButtons(StackPanel panel, IEnumerable<ExpressionItem> items, C1.Win.Themes.BaseC1FrameworkStyle themeStyle, Action<ExpressionItem> click)
		{
			panel.Children.Clear();
			foreach (var item in items)
			{
				var i = item;
				var button = new ButtonElement(NewStyle(themeStyle), i.Name);
				button.Click += (s, e) => click(i);
				panel.Children.Add(button);
			}
		}

		/// <summary>
		/// Inserts an item into the editor (a field in brackets) and shows its description.
		/// </summary>
		private void Insert(ExpressionItem item)
		{
			_description.Text = item.Description;
			_editor?.Insert(item.ItemType == ItemType.Field ? "[" + item.Syntax + "]" : item.Syntax);
		}
	}
}
