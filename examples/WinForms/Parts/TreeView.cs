using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.TreeView;

namespace Examples
{
	internal static partial class Program
	{
		/// <summary>
		/// C1.Win.TreeView (027): a tree of nodes and columns. Its beta ended on 2020-12-31, so the control
		/// refuses to start with its LicenseException; the form shows that refusal.
		/// </summary>
		[Part("tree")]
		private static int TreeView(string[] args)
		{
			var form = new Form { Text = "C1TreeView", ClientSize = new Size(360, 240) };
			try
			{
				var tree = new C1TreeView { Dock = DockStyle.Fill };
				tree.Nodes.Add("Root").Nodes.Add("Child");
				tree.ExpandAll();
				form.Controls.Add(tree);
			}
			catch (LicenseException ex)
			{
				Console.WriteLine("C1TreeView refused: " + ex.Message);
				form.Controls.Add(new Label { Dock = DockStyle.Fill, Text = "C1TreeView refused to start:\n" + ex.Message });
			}
			ShowForm(form);
			return 0;
		}
	}
}
