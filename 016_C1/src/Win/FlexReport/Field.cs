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

		#region PropsTable

		private static readonly IC1PropsTable s_PropsTable = new FieldPropsTable<Field>();

		internal override IC1PropsTable GetPropsTable()
		{
			return s_PropsTable;
		}

		/// <summary>The settings of a field that shows text or a picture, after those of every field.</summary>
		internal class FieldPropsTable<T> : FieldBasePropsTable<T> where T : Field
		{
			public FieldPropsTable()
			{
				RegisterProp("Text", (w, o) => w.WriteIfNotNullOrEmpty("Text", o.Text), (r, o) => o.Text = r.ReadString());
				RegisterProp("AutoHeight", (w, o) => w.WriteEnum("AutoHeight", o.AutoHeight, AutoSizeBehavior.None), (r, o) => o.AutoHeight = r.ReadEnum<AutoSizeBehavior>());
				RegisterProp("AutoWidth", (w, o) => w.WriteEnum("AutoWidth", o.AutoWidth, AutoSizeBehavior.None), (r, o) => o.AutoWidth = r.ReadEnum<AutoSizeBehavior>());
				RegisterProp("PictureScale", (w, o) => w.WriteEnum("PictureScale", o.PictureScale, PictureScaleEnum.Clip), (r, o) => o.PictureScale = r.ReadEnum<PictureScaleEnum>());
				RegisterProp("PictureAlign", (w, o) => w.WriteEnum("PictureAlign", o.PictureAlign, PictureAlignEnum.General), (r, o) => o.PictureAlign = r.ReadEnum<PictureAlignEnum>());
				RegisterProp("RightToLeft", (w, o) => w.WriteEnum("RightToLeft", o.RightToLeft, System.Windows.Forms.RightToLeft.No), (r, o) => o.RightToLeft = r.ReadEnum<System.Windows.Forms.RightToLeft>());
			}
		}

		#endregion
	}
}
