using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Ribbon;

namespace Examples
{
	internal static partial class Program
	{
		/// <summary>
		/// C1.Win.Ribbon (024): a ribbon form that draws its own caption — icon, title with the caption of its
		/// maximized MDI child, and the minimize, maximize and close buttons, which act on the window.
		/// </summary>
		[Part("ribbonform")]
		private static int RibbonForm(string[] args)
		{
			var form = new C1RibbonForm { Text = args.Length > 0 ? args[0] : "Ribbon form", ClientSize = new Size(560, 320), Icon = SystemIcons.Application, IsMdiContainer = true };
			var child = new Form { Text = "Document1", MdiParent = form };
			child.Controls.Add(new Label { Dock = DockStyle.Fill, Text = "The caption's buttons minimize, maximize/restore and close the window." });
			form.Shown += delegate { child.Show(); child.WindowState = FormWindowState.Maximized; };
			form.Resize += delegate { Console.WriteLine("window: " + form.WindowState); };
			ShowForm(form);
			return 0;
		}
	}
}
