using System;
using System.Drawing;
using C1.Win.Document.Serialization;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// A field that shows text or a picture.
	/// </summary>
	public class Field : FieldBase
	{
		public Field()
		{
		}

		public string Text { get; set; }

		public AutoSizeBehavior AutoHeight { get; set; }

		public AutoSizeBehavior AutoWidth { get; set; }

		public PictureScaleEnum PictureScale { get; set; }

		public PictureAlignEnum PictureAlign { get; set; }

		/// <summary>Gets or sets whether the field lays out right to left (Inherit: as the report, left to right).</summary>
		public System.Windows.Forms.RightToLeft RightToLeft { get; set; }

		/// <summary>Gets whether the field lays out right to left.</summary>
		public bool ActualRightToLeft
		{
			get { return RightToLeft == System.Windows.Forms.RightToLeft.Yes; }
		}

		/// <summary>
		/// Gives what the field shows: <paramref name="value"/> holds the field's text on entry; a
		/// field that shows a picture sets <paramref name="img"/> (and <paramref name="disposeImage"/>
		/// when the caller must dispose it).
		/// </summary>
		protected virtual void GetRenderContent(ref string value, ref Image img, ref bool disposeImage, bool designTime)
		{
		}

		/// <summary>
		/// Draws the field's content into <paramref name="bounds"/> (in the units of <paramref name="g"/>).
		/// </summary>
		public void Render(Graphics g, RectangleF bounds, bool designTime)
		{
			string value = Text;
			Image img = null;
			bool disposeImage = false;
			GetRenderContent(ref value, ref img, ref disposeImage, designTime);
			try
			{
				if (img != null)
				{
					var state = g.Save();
					g.SetClip(bounds);
					g.DrawImage(img, GetPictureRect(img, bounds));
					g.Restore(state);
				}
				else if (!string.IsNullOrEmpty(value))
				{
					using (var brush = new SolidBrush(ForeColor))
						g.DrawString(value, Font.Font, brush, bounds);
				}
			}
			finally
			{
				if (disposeImage && img != null)
					img.Dispose();
			}
		}

		private RectangleF GetPictureRect(Image img, RectangleF bounds)
		{
			SizeF size = img.Size;
			switch (PictureScale)
			{
				case PictureScaleEnum.Stretch:
					return bounds;
				case PictureScaleEnum.Scale:
					float k = Math.Min(bounds.Width / size.Width, bounds.Height / size.Height);
					size = new SizeF(size.Width * k, size.Height * k);
					break;
			}
			if (PictureAlign == PictureAlignEnum.Center)
				return new RectangleF(bounds.X + (bounds.Width - size.Width) / 2, bounds.Y + (bounds.Height - size.Height) / 2, size.Width, size.Height);
			return new RectangleF(bounds.Location, size);
		}

		public override void Serialize(C1WriterBase writer)
		{
			base.Serialize(writer);
			writer.WriteIfNotNullOrEmpty("Text", Text);
		}

		public override void ReadProp(C1ReaderBase reader)
		{
			if (reader.PropName == "Text")
				Text = reader.ReadString();
			else
				base.ReadProp(reader);
		}
	}
}
