using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using C1.Win.SuperTooltip;
using Xunit;

namespace C1.Win.Ribbon.Tests
{
	public class RibbonFormTests
	{
		private static C1RibbonForm NewForm(bool rtl = false)
		{
			var form = new C1RibbonForm { ClientSize = new Size(600, 300), Text = "Main", RightToLeft = rtl ? RightToLeft.Yes : RightToLeft.No };
			form.UpdateCaptionLayout();
			return form;
		}

		[Fact]
		public void CaptionButtonsAreLaidOutAndActOnTheWindow()
		{
			using (var form = NewForm())
			{
				int w = form.RibbonStyle.ConstSet[StyleConst.FormButtonWidth];
				Assert.Equal(600 - w, form.CloseButton.Bounds.X);
				Assert.Equal(600 - 2 * w, form.MaximizeButton.Bounds.X);
				Assert.Equal(600 - 3 * w, form.MinimizeButton.Bounds.X);
				Assert.False(form.HelpFormButton.Visible);
				// the title runs from past the icon to the minimize button
				Assert.True(form.FormIcon.Visible);

				var center = new Point(form.MaximizeButton.Bounds.X + 2, form.MaximizeButton.Bounds.Y + 2);
				Assert.Equal(FormButtonStyle.Maximize, form.HitTest(center));
				form.ClickButton(FormButtonStyle.Maximize);
				Assert.Equal(FormWindowState.Maximized, form.WindowState);
				form.ClickButton(FormButtonStyle.Maximize);
				Assert.Equal(FormWindowState.Normal, form.WindowState);
				form.ClickButton(FormButtonStyle.Minimize);
				Assert.Equal(FormWindowState.Minimized, form.WindowState);
			}
		}

		[Fact]
		public void RightToLeftMirrorsTheButtonsAndTheIcon()
		{
			using (var form = NewForm(true))
			{
				int w = form.RibbonStyle.ConstSet[StyleConst.FormButtonWidth];
				Assert.Equal(0, form.CloseButton.Bounds.X);
				Assert.Equal(w, form.MaximizeButton.Bounds.X);
				Assert.Equal(2 * w, form.MinimizeButton.Bounds.X);
				Assert.True(form.FormIcon.DrawXOffset > 2 * w);
			}
		}

		[Fact]
		public void DisabledBoxesGrayTheirButtonAndHelpShowsAlone()
		{
			using (var form = NewForm())
			{
				form.MaximizeBox = false;
				form.UpdateCaptionLayout();
				Assert.True(form.MaximizeButton.Visible);
				Assert.False(form.MaximizeButton.Enabled);
				Assert.Equal(FormButtonStyle.None, form.HitTest(new Point(form.MaximizeButton.Bounds.X + 2, 2)));

				form.MinimizeBox = false;
				form.HelpButton = true;
				form.UpdateCaptionLayout();
				Assert.False(form.MaximizeButton.Visible);
				Assert.True(form.HelpFormButton.Visible);
			}
		}

		[Fact]
		public void HotCloseButtonPaintsItsBackground()
		{
			using (var form = NewForm())
			{
				var r = form.CloseButton.Bounds;
				form.GetType().GetMethod("OnMouseMove", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.Invoke(form, new object[] { new MouseEventArgs(MouseButtons.None, 0, r.X + 2, r.Y + 2, 0) });
				Assert.Equal(FormButtonStyle.Close, form.HotButton);
				using (var bmp = new Bitmap(600, 300))
				{
					using (var g = Graphics.FromImage(bmp))
						form.GetType().GetMethod("OnPaint", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
							.Invoke(form, new object[] { new PaintEventArgs(g, new Rectangle(0, 0, 600, 300)) });
					Assert.Equal(Color.FromArgb(0xE8, 0x11, 0x23).ToArgb(), bmp.GetPixel(r.X + 1, r.Y + 1).ToArgb());
					Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(form.MaximizeButton.Bounds.X + 1, r.Y + 1).ToArgb());
				}
			}
		}

		[Fact]
		public void MaximizedMdiChildShowsInTheTitle()
		{
			using (var form = NewForm())
			{
				form.IsMdiContainer = true;
				form.Show();
				var child = new Form { Text = "Doc", MdiParent = form };
				child.Show();
				child.WindowState = FormWindowState.Maximized;
				form.UpdateCaptionLayout();
				Assert.True(form.Title.ShowChildCaption);
				Assert.Equal("Doc", form.Title.ChildCaption);
				Assert.Equal("Main", form.Title.WindowCaption);
			}
		}
	}

	public class ToolTipSettingsTests
	{
		private static ToolTipSettings NewSettings()
		{
			return new ToolTipSettings(new C1.Win.SuperTooltip.C1SuperTooltip(), new Font("DejaVu Sans", 9f));
		}

		private static XmlNode SaveToNode(ToolTipSettings settings)
		{
			var sw = new StringWriter();
			using (var writer = XmlWriter.Create(sw))
				settings.Save(writer);
			var doc = new XmlDocument();
			doc.LoadXml(sw.ToString());
			return doc.DocumentElement;
		}

		[Fact]
		public void SettingsRoundTripThroughXml()
		{
			var settings = NewSettings();
			settings.BackgroundGradient = BackgroundGradient.Gold;
			settings.BackColor = Color.Honeydew;
			settings.Shadow = true;
			settings.Border = false;
			settings.InitialDelay = 300;
			settings.Font = new Font("DejaVu Sans", 12f, FontStyle.Bold);
			settings.PlacementMode = PlacementMode.Mouse;
			var node = SaveToNode(settings);
			// a flagged value is saved even when it equals the default
			Assert.Equal("True", node.Attributes["shadow"].Value);
			Assert.Null(node.Attributes["foreColor0x"]);

			var loaded = NewSettings();
			loaded.Load(node);
			Assert.Equal(BackgroundGradient.Gold, loaded.BackgroundGradient);
			Assert.Equal(Color.Honeydew.ToArgb(), loaded.BackColor.ToArgb());
			Assert.False(loaded.Border);
			Assert.Equal(300, loaded.InitialDelay);
			Assert.Equal(12f, loaded.Font.Size);
			Assert.Equal(PlacementMode.Mouse, loaded.PlacementMode);
			Assert.Equal(node.OuterXml, SaveToNode(loaded).OuterXml);
		}

		[Fact]
		public void DelaysAndColorsFallBackToTheirDefaults()
		{
			var settings = NewSettings();
			settings.AutoPopDelay = 5000;
			settings.AutomaticDelay = 500;
			Assert.Equal(1000000, settings.AutoPopDelay);
			settings.BackColor = Color.FromArgb(128, Color.Red);
			Assert.Equal(SystemColors.Info.ToArgb(), settings.BackColor.ToArgb());
			settings.ReshowDelay = -1;
			Assert.Equal(100, settings.ReshowDelay);
			// a new default reaches the tooltip only while the value was not set
			settings.DefaultGradient = BackgroundGradient.Silver;
			Assert.Equal(BackgroundGradient.Silver, settings.BackgroundGradient);
			settings.BackgroundGradient = BackgroundGradient.Blue;
			settings.DefaultGradient = BackgroundGradient.Olive;
			Assert.Equal(BackgroundGradient.Blue, settings.BackgroundGradient);
		}
	}

	public class ConfigToolBarTests
	{
		private class Ribbon : IRibbonControl
		{
			public int Updates;
			public bool Initializing { get; set; }
			public void UpdateState(bool layout, bool repaint) { Updates++; }
		}

		[Fact]
		public void VisibilityIsKeptInXml()
		{
			var bar = new RibbonConfigToolBar { Name = "qat", Visible = false };
			var sw = new StringWriter();
			using (var writer = XmlWriter.Create(sw))
				bar.Save(writer);
			var doc = new XmlDocument();
			doc.LoadXml(sw.ToString());
			Assert.Equal("configToolBar", doc.DocumentElement.Name);

			var ribbon = new Ribbon();
			var loaded = new RibbonConfigToolBar();
			loaded.Load(doc.DocumentElement, ribbon);
			Assert.Equal("qat", loaded.Name);
			Assert.False(loaded.Visible);
			Assert.False(loaded.XRibbonElement.Visible);
			Assert.Equal(1, ribbon.Updates);
			loaded.Visible = false;
			Assert.Equal(1, ribbon.Updates);
			ribbon.Initializing = true;
			loaded.Visible = true;
			Assert.Equal(1, ribbon.Updates);
		}
	}
}
