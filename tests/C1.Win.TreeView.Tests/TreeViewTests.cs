using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.TreeView;
using Xunit;

namespace C1.Win.TreeView.Tests
{
	public class TreeViewTests
	{
		/// <summary>
		/// A tree view behind its licence check: the base control's constructor runs by reflection,
		/// then the tree joins its model and presenter as its own constructor does.
		/// </summary>
		private static C1TreeView NewTree()
		{
			var tree = (C1TreeView)FormatterServices.GetUninitializedObject(typeof(C1TreeView));
			typeof(XView).GetConstructor(Type.EmptyTypes).Invoke(tree, null);
			typeof(C1TreeView).GetMethod("InitTree", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, null);
			tree.Size = new Size(300, 200);
			return tree;
		}

		private static TreePresenter Layout(C1TreeView tree)
		{
			var presenter = (TreePresenter)tree.Element;
			using (var bitmap = new Bitmap(1, 1))
			using (var g = Graphics.FromImage(bitmap))
				presenter.Layout(g);
			return presenter;
		}

		[Fact]
		public void ConstructorRefusesAfterTheBeta()
		{
			Assert.Throws<LicenseException>(() => new C1TreeView());
		}

		[Fact]
		public void ShowsNodesIndentedWithButtonsAndLines()
		{
			var tree = NewTree();
			var a = tree.Nodes.Add("A");
			a.Nodes.Add("A1").Nodes.Add("A11");
			tree.Nodes.Add("B");
			var presenter = Layout(tree);
			Assert.Equal(3, presenter.Rows.Count);
			tree.ExpandAll();
			presenter = Layout(tree);
			Assert.Equal(5, presenter.Rows.Count);
			TreeRow a11 = presenter.Rows[3];
			Assert.Equal("A11", a11.Node.GetValue(0));
			Assert.Equal(3 * presenter.LevelWidth, a11.Left - presenter.ContentBounds.X);
			Assert.NotNull(presenter.Rows[1].ExpandButton);
			Assert.Null(presenter.Rows[4].ExpandButton);
			using (var bitmap = new Bitmap(300, 200))
			using (var g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				presenter.Render(g, new Rectangle(Point.Empty, presenter.Size));
				int x = presenter.LevelWidth / 2;
				int y = presenter.Rows[2].Top + presenter.Rows[2].Height / 2;
				Assert.Contains(Enumerable.Range(y - 3, 6), yy => bitmap.GetPixel(x, yy).ToArgb() != Color.White.ToArgb());
			}
			Click(presenter.Rows[1].ExpandButton);
			Assert.False(a.Expanded);
			Assert.Equal(3, Layout(tree).Rows.Count);
		}
	
		private static TreeRow RowOf(TreePresenter presenter, C1TreeNode node)
		{
			return presenter.Rows.Cast<TreeRow>().First(r => r.Node == node);
		}

		/// <summary>
		/// Presses and releases the left button on an element, as the control hands on the mouse.
		/// </summary>
		private static void Click(Element element)
		{
			var e = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
			element.OnMouseDown(e);
			element.OnMouseUp(e);
		}

		[Fact]
		public void SelectsBySelectionMode()
		{
			var tree = NewTree();
			var a = tree.Nodes.Add("A");
			var a1 = a.Nodes.Add("A1");
			var a2 = a.Nodes.Add("A2");
			var b = tree.Nodes.Add("B");
			var b1 = b.Nodes.Add("B1");
			tree.ExpandAll();
			var presenter = Layout(tree);
			Element cell = presenter.HitTest(new Point(RowOf(presenter, b).Left + 20, RowOf(presenter, b).Top + 2));
			Click(cell);
			a1.Selected = true;
			Assert.Equal(new[] { a1 }, tree.SelectedNodes);
			tree.SelectionMode = C1TreeViewSelectionMode.Multi;
			a2.Selected = true;
			b.Selected = true;
			Assert.Equal(3, tree.SelectedNodes.Length);
			tree.SelectionMode = C1TreeViewSelectionMode.Single;
			Assert.Equal(new[] { b }, tree.SelectedNodes);
			tree.SelectionMode = C1TreeViewSelectionMode.MultiSibling;
			a1.Selected = true;
			a2.Selected = true;
			Assert.Equal(new[] { a1, a2 }, tree.SelectedNodes);
			b1.Selected = true;
			Assert.Equal(new[] { b1 }, tree.SelectedNodes);
			Assert.Equal(SystemColors.Highlight, ((Element)RowOf(Layout(tree), b1).Children[0]).Style.BackColor);
		}

		[Fact]
		public void ChecksChildNodesAndTheHeaderCheckBox()
		{
			var tree = NewTree();
			tree.CheckBoxes = true;
			tree.AutoCheckChildNodes = true;
			tree.HeaderCheckBox.Visible = true;
			var a = tree.Nodes.Add("A");
			var a1 = a.Nodes.Add("A1");
			var a2 = a.Nodes.Add("A2");
			var b = tree.Nodes.Add("B");
			var b1 = b.Nodes.Add("B1");
			a.Checked = true;
			Assert.True(a1.Checked && a2.Checked);
			Assert.Equal(CheckState.Indeterminate, tree.HeaderCheckBox.CheckState);
			a1.Checked = false;
			Assert.Equal(CheckState.Indeterminate, a.CheckState);
			var box = (CheckBoxElement)RowOf(Layout(tree), b).Children[0].Children[0];
			Click(box);
			Assert.True(b.Checked && b1.Checked);
			tree.CheckAll();
			Assert.Equal(CheckState.Checked, tree.HeaderCheckBox.CheckState);
			tree.UncheckAll();
			Assert.Equal(CheckState.Unchecked, tree.HeaderCheckBox.CheckState);
			tree.HeaderCheckBox.CheckState = CheckState.Checked;
			Assert.True(a1.Checked && b1.Checked);
		}

		[Fact]
		public void HandlersCancelExpandingAndChecking()
		{
			var tree = NewTree();
			var a = tree.Nodes.Add("A");
			a.Nodes.Add("A1");
			tree.Expanding += (s, e) => e.Cancel = true;
			tree.Model.CheckStateChanging += (s, e) => e.Cancel = true;
			Click(RowOf(Layout(tree), a).ExpandButton);
			a.Checked = true;
			Assert.False(a.Expanded);
			Assert.False(a.Checked);
		}

		private static DataTable NewTable()
		{
			var table = new DataTable("Items");
			table.Columns.Add("ID", typeof(int));
			table.Columns.Add("ParentID", typeof(int));
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Price", typeof(double));
			table.Rows.Add(1, 0, "Fruit", 0);
			table.Rows.Add(2, 1, "Apple", 1.5);
			table.Rows.Add(3, 1, "Pear", 2.25);
			table.Rows.Add(4, 0, "Vegetables", 0);
			table.Rows.Add(5, 4, "Leek", 0.8);
			return table;
		}

		[Fact]
		public void BindsThroughKeyFieldsAndWritesEditsBack()
		{
			var tree = NewTree();
			var table = NewTable();
			tree.BindingInfo.KeyField = "ID";
			tree.BindingInfo.ParentKeyField = "ParentID";
			tree.BindingInfo.DataSource = table;
			Assert.Equal(new[] { "ID", "ParentID", "Name", "Price" }, tree.Columns.Select(c => c.Name));
			Assert.Equal(new object[] { "Fruit", "Vegetables" }, tree.Nodes.Select(n => n.GetValue(2)));
			var apple = tree.Nodes[0].Nodes[0];
			apple.SetValue("Green apple", 2);
			Assert.Equal("Green apple", table.Rows[1]["Name"]);
			table.Rows.Add(6, 4, "Kale", 1.0);
			Assert.Equal("Kale", tree.Nodes[1].Nodes[1].GetValue(2));
			var plum = table.NewRow();
			plum.ItemArray = new object[] { 7, 1, "Plum", 3.0 };
			tree.Nodes[0].Nodes.Add(plum);
			Assert.Same(plum, table.Rows[6]);
			tree.Nodes[1].Nodes.RemoveAt(0);
			Assert.DoesNotContain(table.Rows.Cast<DataRow>(), r => "Leek".Equals(r["Name"]));

			var set = new DataSet();
			set.Tables.Add(NewTable());
			tree.BindingInfo.DataMember = "Items";
			tree.BindingInfo.DataSource = new BindingSource { DataSource = set };
			Assert.Equal(2, tree.Nodes.Count);
			Assert.Equal(2, tree.Nodes[0].Nodes.Count);
		}

		[Fact]
		public void MovesANodeWhenASortedViewMovesItsRowPastItsSiblings()
		{
			var tree = NewTree();
			var table = NewTable();
			tree.BindingInfo.KeyField = "ID";
			tree.BindingInfo.ParentKeyField = "ParentID";
			tree.BindingInfo.BindingMode = BindingMode.OneWay;
			tree.BindingInfo.DataSource = new DataView(table) { Sort = "Name" };
			// Pear, the last of Fruit's children, moves to the top of the view.
			table.Rows[2]["Name"] = "Banana";
			Assert.Equal(new object[] { "Banana", "Apple" }, tree.Nodes[0].Nodes.Select(n => n.GetValue(2)));
			// Apple, the first of them, moves to the bottom.
			table.Rows[1]["Name"] = "Zucchini";
			Assert.Equal(new object[] { "Banana", "Zucchini" }, tree.Nodes[0].Nodes.Select(n => n.GetValue(2)));
		}

		[Fact]
		public void ShowsColumnsWithFieldsPerLevelFormatsStylesAndEditor()
		{
			var tree = NewTree();
			var table = NewTable();
			tree.BeginInit();
			tree.BindingInfo.AutoGenerateColumns = false;
			tree.Columns.Add(new C1TreeColumn("Item", "Item", "Name"));
			var price = new C1TreeColumn("Price", "Price", "\\Price") { DisplayFormat = "N2", Width = 80 };
			price.Styles.ForeColor = Color.Red;
			tree.Columns.Add(price);
			tree.EndInit();
			tree.BindingInfo.KeyField = "ID";
			tree.BindingInfo.ParentKeyField = "ParentID";
			tree.BindingInfo.DataSource = table;
			tree.ExpandAll();
			var presenter = Layout(tree);
			Assert.Equal(2, presenter.Columns.Count);
			Assert.Equal(80, presenter.Columns[1].Width);
			var header = presenter.Rows[0].Children[1];
			Assert.Equal("Price", ((TextElement)header.Children[0]).Text);
			var apple = tree.Nodes[0].Nodes[0];
			Assert.Null(tree.Nodes[0].GetValue(1));
			var cell = (NodeCellPresenter)RowOf(presenter, apple).Children[1];
			Assert.Equal(1.5.ToString("N2"), ((TextElement)cell.Content).Text);
			Assert.Equal(Color.Red, cell.Style.ForeColor);

			tree.AllowEditing = true;
			Assert.True(tree.BeginEdit(apple, 0));
			var editor = (TextBox)tree.Controls[0];
			Assert.Equal("Apple", editor.Text);
			editor.Text = "Red apple";
			tree.EndEdit(false);
			Assert.Equal("Red apple", table.Rows[1]["Name"]);
		}

		[Fact]
		public void ExpressionColumnsJoinTheExpressionEditors()
		{
			var tree = NewTree();
			var table = NewTable();
			tree.BindingInfo.KeyField = "ID";
			tree.BindingInfo.ParentKeyField = "ParentID";
			tree.BindingInfo.DataSource = table;
			tree.BindingInfo.AutoGenerateColumns = false;
			var total = new C1TreeColumn("Total", "Total", "");
			total.ExpressionInfo.IsEditable = true;
			total.ExpressionInfo.Expressions = new[] { "[Price] * 2" };
			tree.Columns.Add(total);
			var editors = (C1.Win.ExpressionEditor.ExpressionEditorCollection)tree.Model.Expressions.ExpressionEditors;
			Assert.Same(table, editors.DataSource);
			total.ExpressionInfo.Expressions = new[] { "[Price] * 3" };
			total.Name = "Sum";
			editors.ItemContext = table.Rows[1];
			Assert.Equal(4.5, Convert.ToDouble(editors.Evaluate("Sum")));
		}

		[Fact]
		public void SearchesNodes()
		{
			var tree = NewTree();
			var fruit = tree.Nodes.Add("Fruit");
			fruit.Nodes.Add("Apple");
			var pear = fruit.Nodes.Add("Pear");
			var peas = tree.Nodes.Add("Peas");
			Assert.True(tree.Search("pe", 0, ComparisonType.StartsWith));
			Assert.Equal(new[] { pear }, tree.SelectedNodes);
			Assert.True(fruit.Expanded);
			Assert.True(tree.Search("pe", 0, ComparisonType.StartsWith));
			Assert.Equal(new[] { peas }, tree.SelectedNodes);
			Assert.False(tree.Search("plum"));
			tree.SelectionMode = C1TreeViewSelectionMode.Multi;
			Assert.True(tree.SearchAll("a", 0, ComparisonType.Contains));
			Assert.Equal(new[] { "Pear", "Peas", "Apple" }.OrderBy(x => x), tree.SelectedNodes.Select(n => (string)n.GetValue()).OrderBy(x => x));
		}

		[Fact]
		public void LoadsAssembliesAndConvertsThemeValues()
		{
			var loader = new C1.Reflection.AssemblyLoader(typeof(Bitmap).Assembly.FullName);
			var bitmap = (Bitmap)loader.CreateInstance("System.Drawing.Bitmap", new object[] { 2, 3 });
			Assert.Equal(new Size(2, 3), bitmap.Size);
			Assert.Null(loader.CreateInstance("System.Drawing.NoSuchType"));
			Assert.Throws<C1.Reflection.AssemblyLoadingException>(() => new C1.Reflection.AssemblyLoader("No.Such.Assembly"));

			Type utils = typeof(XView).Assembly.GetType("C1.Win.Themes.Shared.Utils.Utils");
			Func<string, object[], object> call = (name, args) => utils.GetMethod(name).Invoke(null, args);
			string text = (string)call("ColorToString", new object[] { Color.FromArgb(128, 10, 20, 30) });
			Assert.Equal(Color.FromArgb(128, 10, 20, 30), call("ColorFromString", new object[] { text }));
			var blend = new System.Drawing.Drawing2D.Blend { Factors = new[] { 0f, 1f }, Positions = new[] { 0f, 1f } };
			var args2 = new object[] { call("BlendToString", new object[] { blend }), null };
			Assert.True((bool)call("TryBlendFromString", args2));
			Assert.True((bool)call("IsBlendEqual", new[] { blend, args2[1] }));
		}
	}
}
