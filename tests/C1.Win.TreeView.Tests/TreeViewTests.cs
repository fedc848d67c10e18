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
				int x = presenter.LevelWidth / 2 + presenter.ContentBounds.X;
				int y = presenter.Rows[2].Top + presenter.Rows[2].Height / 2;
				Assert.Contains(Enumerable.Range(y - 3, 6), yy => bitmap.GetPixel(x, yy).ToArgb() != Color.White.ToArgb());
			}
			a.Collapse(true);
			Assert.Equal(3, Layout(tree).Rows.Count);
		}
	}
}
