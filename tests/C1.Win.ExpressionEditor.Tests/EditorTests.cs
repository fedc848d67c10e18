using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.ExpressionEditor.UI;
using Xunit;

namespace C1.Win.ExpressionEditor.Tests
{
	public class EditorTests
	{
		/// <summary>
		/// Creates a control behind its licence check: the base constructor runs by reflection, then the
		/// control's own initialization.
		/// </summary>
		internal static T Behind<T>() where T : Control
		{
			// No constructor of T runs, and its field initializers are skipped, so every field of
			// T keeps its default until Initialize runs.
			var control = (T)FormatterServices.GetUninitializedObject(typeof(T));
			// The base type needs a public parameterless constructor; if it has none,
			// GetConstructor returns null and this line throws.
			typeof(T).BaseType.GetConstructor(Type.EmptyTypes).Invoke(control, null);
			// Initialize must be a parameterless non-public instance method that reflection can
			// find on T.
			typeof(T).GetMethod("Initialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, null);
			return control;
		}

		internal static C1ExpressionEditor Editor(DataTable table)
		{
			var editor = Behind<C1ExpressionEditor>();
			var form = new Form();
			form.Controls.Add(editor);
			editor.DataSource = table;
			return editor;
		}

		private static Color ColorAt(C1ExpressionEditor editor, int index)
		{
			editor.TextBox.Select(index, 1);
			return editor.TextBox.SelectionColor;
		}

		private static void Raise(Control control, string method, EventArgs e)
		{
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
		}

		[Fact]
		public void TheEditorColoursUnderlinesAndShowsTheResultOfTheCurrentRow()
		{
			var table = EngineTests.Orders();
			var editor = Editor(table);
			// Characters 0, 7 and 14 are 'R' of Round, 'P' of Price and '*'. Row 0 gives Round(4.5
			// * 3, 1) = 13.5, and row 1 gives 7.25 * 2 = 14.5.
			editor.Expression = "Round([Price] * [Qty], 1)";
			var styles = editor.Theme.SyntaxStyles;
			Assert.Equal(styles.Function.ForeColor.ToArgb(), ColorAt(editor, 0).ToArgb());
			Assert.Equal(styles.Field.ForeColor.ToArgb(), ColorAt(editor, 7).ToArgb());
			Assert.Equal(styles.Operator.ForeColor.ToArgb(), ColorAt(editor, 14).ToArgb());
			Assert.Equal("= 13.5", editor.ErrorBar.Text);
			((CurrencyManager)editor.BindingContext[table]).Position = 1;
			Assert.Equal("= 14.5", editor.ErrorBar.Text);

			editor.Expression = "[Price] * [Nope]";
			Assert.False(editor.IsValid);
			Assert.Equal("Unknown field 'Nope'.", editor.ErrorBar.Text);
			// The error covers "[Nope]" from 10 for 6 characters, so 12 is inside it and 2 (in
			// Price) is outside.
			editor.TextBox.Select(12, 1);
			Assert.True(editor.TextBox.SelectionFont.Underline);
			editor.TextBox.Select(2, 1);
			Assert.False(editor.TextBox.SelectionFont.Underline);
			// The tooltip window is a private field, so reflection reads whether it is visible.
			Func<C1.Win.SuperTooltip.C1SuperTooltipBase, bool> shown = t => ((Control)typeof(C1.Win.SuperTooltip.C1SuperTooltipBase).GetField("_tipWindow", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(t)).Visible;
			var hover = typeof(ColoredRichTextBox).GetMethod("OnWordMouseEnter", BindingFlags.Instance | BindingFlags.NonPublic);
			// 11 is where "Nope" starts. Hovering the error word shows the error tip, and hovering
			// another word shows its description and hides the error tip.
			hover.Invoke(editor.TextBox, new object[] { new WordLocationEventArgs(Point.Empty, "Nope", 11) });
			Assert.True(shown(editor.TextBox.ToolTipError));
			hover.Invoke(editor.TextBox, new object[] { new WordLocationEventArgs(Point.Empty, "Price", 1) });
			Assert.True(shown(editor.TextBox.ToolTipDescription));
			Assert.False(shown(editor.TextBox.ToolTipError));
			editor.UnderlineErrors = false;
			editor.TextBox.Select(12, 1);
			Assert.False(editor.TextBox.SelectionFont.Underline);
		}

		[Fact]
		public void ACustomEngineEvaluatesButTakesNoDataSource()
		{
			var editor = Editor(EngineTests.Orders());
			// A data member the table does not hold throws.
			Assert.Throws<ArgumentException>(() => editor.DataMember = "Nope");
			editor.SetCustomEngine(new RuleEngine(), null);
			editor.Expression = "anything";
			Assert.Equal("= 42", editor.ErrorBar.Text);
			// Once a custom engine is set, any data source, even null, throws.
			Assert.Throws<InvalidOperationException>(() => editor.DataSource = null);
		}

		[Fact]
		public void CompletionOffersFieldsOnBracketAndItemsOnTypingAndCtrlSpace()
		{
			var editor = Editor(EngineTests.Orders());
			var box = editor.TextBox;
			var popup = (ListBoxPopupForm)typeof(IntelliAutoCompletion).GetField("_listBoxForm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor.Completion);

			box.Text = "1 + ";
			box.SelectionStart = 4;
			// The caret sits at the end of "1 + ". Fields come sorted by name, not in the table's
			// order Product, Price, Qty.
			Raise(box, "OnKeyPress", new KeyPressEventArgs('['));
			Assert.True(popup.Visible);
			Assert.Equal(new[] { "Price", "Product", "Qty" }, popup.Items.Select(i => i.Name).ToArray());
			// KeyPress comes before the character is in the text
			box.Text = "1 + [";
			box.SelectionStart = 5;
			// The text does not yet hold 'Q', yet the list is already narrowed to fields that
			// start with it.
			Raise(box, "OnKeyPress", new KeyPressEventArgs('Q'));
			Assert.Equal(new[] { "Qty" }, popup.Items.Select(i => i.Name).ToArray());
			box.Text = "1 + [Q";
			box.SelectionStart = 6;
			// Enter completes "[Q" to "[Qty]", adds the closing bracket and closes the list.
			Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
			Assert.Equal("1 + [Qty]", editor.Expression);
			Assert.False(popup.Visible);

			box.Text = "";
			// On empty text, a letter lists the items that start with it and selects the first
			// one, Sqrt.
			Raise(box, "OnKeyPress", new KeyPressEventArgs('S'));
			Assert.True(popup.Visible);
			Assert.Equal("Sqrt", popup.SelectedItem.Name);
			box.Text = "S";
			box.SelectionStart = 1;
			Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Down));
			// Down moves to StartsWith, and Tab inserts it with "()" after it.
			Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Tab));
			Assert.Equal("StartsWith()", editor.Expression);

			// Ctrl+Space opens the whole list, whatever the text is.
			Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Space));
			Assert.True(popup.Visible);
			Assert.Contains(popup.Items, i => i.Name == "Iif");
			Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Escape));
			Assert.False(popup.Visible);
			popup.Dispose();
		}

		[Fact]
		public void ThePanelInsertsOperatorsFieldsAndFunctionsIntoItsEditor()
		{
			var editor = Behind<C1ExpressionEditor>();
			var panel = Behind<C1ExpressionEditorPanel>();
			// The panel is joined before the editor gets its data source, so the panel follows
			// later changes of its editor.
			panel.ExpressionEditor = editor;
			editor.DataSource = EngineTests.Orders();
			Func<StackPanel, string, ButtonElement> button = (p, text) => p.Children.OfType<ButtonElement>().First(b => b.GetTextElement().Text == text);

			// Items are inserted in click order without spaces; choosing the Math category fills
			// the items panel with its functions.
			button(panel.ItemsPanel, "Price").PerformClick();
			button(panel.OperandsPanel, "*").PerformClick();
			button(panel.CategoriesPanel, "Math").PerformClick();
			button(panel.ItemsPanel, "Abs").PerformClick();
			Assert.Equal("[Price]*Abs()", editor.Expression);
			Assert.Equal("The absolute value.", panel.Description.Text);

			// ResetCategories rebuilds the buttons from Categories, so removing one category
			// leaves 8 buttons.
			panel.Categories.Remove(C1.ExpressionEditor.Engine.ItemType.MathFuncs);
			typeof(C1ExpressionEditorPanel).GetMethod("ResetCategories", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, null);
			Assert.Equal(8, panel.CategoriesPanel.Children.Count);
		}

		[Fact]
		public void TheGridsCollectionFollowsRenamedAndRemovedColumns()
		{
			// the grid's cells through the collection are tested in C1.Win.FlexGrid.Tests (ExpressionColumnTests)
			var editors = new ExpressionEditorCollection { DataSource = EngineTests.Orders() };
			editors.Update("Total", "[Price] * [Qty]");
			editors.Update("Other", "1");
			// A rename to a name that is already taken is refused and changes nothing.
			Assert.False(editors.Rename("Total", "Other"));
			Assert.True(editors.Rename("Total", "Amount"));
			// Evaluating needs a row: row 0 gives 4.5 * 3 = 13.5.
			editors.ItemContext = ((DataTable)editors.DataSource).DefaultView[0];
			Assert.Equal(13.5m, editors.Evaluate("Amount"));
			Assert.True(editors.Remove("Amount"));
			Assert.False(editors.Remove("Amount"));
			Assert.Contains("'Amount'", Assert.Throws<ArgumentException>(() => editors.Evaluate("Amount")).Message);
		}

		[Fact]
		public void TheDialogReturnsTheEditedExpressionOnOkOnly()
		{
			var editor = Behind<C1ExpressionEditor>();
			var dialog = new ExpressionEditorForm(editor, Behind<C1ExpressionEditorPanel>()) { ShowApplyButton = false };
			dialog.Expression = "IsNull([Price])";
			// Shown runs inside ShowDialog, so the edit and the OK click both happen before
			// ShowDialog returns.
			dialog.Shown += (s, e) =>
			{
				editor.Expression = "[Price] > 5";
				((Button)dialog.AcceptButton).PerformClick();
			};
			Assert.Equal(DialogResult.OK, dialog.ShowDialog());
			Assert.Equal("[Price] > 5", dialog.Expression);
			dialog.Dispose();
		}

		[Fact]
		public void AThemeIsAppliedToTheStylesAndAChangedStyleIsSaved()
		{
			var editor = Editor(EngineTests.Orders());
			editor.Expression = "[Price]";
			// At its default, the colour is not serialized.
			Assert.False((bool)typeof(SyntaxTextStyle).GetMethod("ShouldSerializeForeColor", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor.Theme.SyntaxStyles.Field, null));

			// Keys are paths under C1ExpressionEditor. The error bar key lies outside SyntaxStyles
			// and still applies.
			editor.ThemeChanged(new TestTheme
			{
				[@"C1ExpressionEditor\C1ExpressionEditorStyles\SyntaxStyles\Field\ForeColor"] = Color.OrangeRed,
				[@"C1ExpressionEditor\C1ExpressionEditorStyles\ErrorBar\BackColor"] = Color.Gold,
			});
			Assert.Equal(Color.OrangeRed.ToArgb(), ColorAt(editor, 1).ToArgb());
			Assert.Equal(Color.Gold, editor.ErrorBar.BackColor);
			Assert.True((bool)typeof(SyntaxTextStyle).GetMethod("ShouldSerializeForeColor", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor.Theme.SyntaxStyles.Field, null));
			Assert.False(editor.Theme.IsDefault);

			// A null theme restores the default styles and colours the text again.
			editor.ThemeChanged(null);
			Assert.True(editor.Theme.IsDefault);
			Assert.Equal(editor.Theme.SyntaxStyles.Field.ForeColor.ToArgb(), ColorAt(editor, 1).ToArgb());

			var panel = Behind<C1ExpressionEditorPanel>();
			// A theme set on the panel before it gets its editor still reaches the operand
			// buttons.
			panel.ThemeChanged(new TestTheme { [@"C1ExpressionEditor\C1ExpressionEditorPanelStyles\Operands\BackColor"] = Color.Gold });
			panel.ExpressionEditor = editor;
			Assert.Equal(Color.Gold, ((ButtonElement)panel.OperandsPanel.Children[0]).Style.BackColor);
		}

		[Fact]
		public void TheControlsRefuseOnceTheBetaHasEnded()
		{
			// The flag is static and is not reset here, so every later public construction in this
			// process throws too; the other tests build their controls through Behind.
			typeof(C1ExpressionEditor).Assembly.GetType("C1.Util.Licensing.ProviderInfo").GetField("_nagged", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
			Assert.Throws<LicenseException>(() => new C1ExpressionEditor());
			Assert.Throws<LicenseException>(() => new C1ExpressionEditorPanel());
		}
	}

	/// <summary>
	/// An engine of another host (as the rules manager hands in): every expression is 42.
	/// </summary>
	internal class RuleEngine : C1.ExpressionEditor.Engine.IEngine
	{
		public IEnumerable<C1.ExpressionEditor.Engine.ExpressionItem> Items { get { return new C1.ExpressionEditor.Engine.ExpressionItem[0]; } }
		/// <summary>
		/// Null means the expression has no error.
		/// </summary>
		public C1.ExpressionEditor.Engine.ErrorInfo Check(string expression) { return null; }
		public object Evaluate(string expression, object itemContext) { return 42; }
	}

	/// <summary>
	/// A theme as the theme proxy reads it: values by path.
	/// </summary>
	public class TestTheme : Dictionary<string, object>
	{
		public bool HasValue(string path) { return ContainsKey(path); }
		/// <summary>
		/// The separator is added so that "A\B" does not count "A\Bc\X" as being below it.
		/// </summary>
		public bool IsTreeEmpty(string path) { return !Keys.Any(k => k.StartsWith(path + "\\")); }
		/// <summary>
		/// A missing key or a value of another type throws.
		/// </summary>
		public Color GetColor(string path) { return (Color)this[path]; }
		public Font GetFont(string path) { return (Font)this[path]; }
		public bool GetBool(string path) { return (bool)this[path]; }
		public int GetInt(string path) { return (int)this[path]; }
	}
}
