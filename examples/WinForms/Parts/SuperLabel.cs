using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Framework.Html;
using C1.Win.C1ScrollBar;
using C1.Win.SuperTooltip;

namespace Examples
{
	internal static partial class Program
	{
		/// <summary>
		/// C1.Win (003): an HTML label with a link and a rich tooltip, an element tree hosted in an XView,
		/// the themable scrollbar, and HTML rendered to a picture.
		/// </summary>
		[Part("superlabel")]
		private static int SuperLabel(string[] args)
		{
			var form = new Form { Text = "C1.Win", ClientSize = new Size(480, 320) };
			var label = new C1SuperLabel { Dock = DockStyle.Top, Height = 60, Text = "<b>Bold</b>, <i>italic</i> and <a href='https://example.com/'>a link</a>" };
			label.LinkClicked += (s, e) => Console.WriteLine("link clicked: " + e.HRef);
			var tooltip = new C1SuperTooltip();
			tooltip.SetToolTip(label, "<h3>Tooltip</h3><p>shown on hover</p>");
			var panel = new StackPanel(true);
			panel.Children.Add(new TextElement("An element tree: "));
			panel.Children.Add(new ButtonElement(new Style { BorderColor = Color.Gray, Border = new Thickness(1), Padding = new Thickness(4) }, "a button"));
			var view = new XView { Dock = DockStyle.Fill, Element = panel };
			var scroll = new C1ScrollBar(true) { Dock = DockStyle.Right, Width = 17, Maximum = 100, LargeChange = 10 };
			scroll.ValueChanged += (s, e) => Console.WriteLine("scroll value: " + scroll.Value);
			var html = new HtmlRenderer();
			// Layout at width 200 must come first. Width and Height, used for the picture's
			// bounds, come from it.
			html.Layout("<p>Rendered <b>HTML</b></p>", form.Font, Brushes.Black, 200);
			int bottom;
			var picture = new PictureBox { Dock = DockStyle.Bottom, Height = 60, Image = html.GetImage(new RectangleF(0, 0, html.Width, html.Height), 0, out bottom) };
			Console.WriteLine("html image: {0}x{1}", picture.Image.Width, picture.Image.Height);
			// The last control in the collection docks first: the label at the top, then the
			// picture, then the scrollbar. The view is first, so it fills what remains.
			form.Controls.AddRange(new Control[] { view, scroll, picture, label });
			ShowForm(form);
			return 0;
		}
	}
}
