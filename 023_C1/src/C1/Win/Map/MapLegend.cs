using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using C1.Win.Map.Design;
using C1.Win.Map.Localization;

namespace C1.Win.Map
{
	/// <summary>
	/// A legend drawn in a corner of the map: a title over a swatch and label for each item.
	/// </summary>
	public class MapLegend : MapVisualItem
	{
		/// <summary>
		/// In pixels: Margin is the gap from the map's edge, Padding the gap inside the border, and
		/// Swatch the side of each color square.
		/// </summary>
		private const float Margin = 8, Padding = 6, Swatch = 12;

		private readonly MapCollectionBase<MapLegendItem> _items = new MapCollectionBase<MapLegendItem>();
		private string _title;
		private ContentAlignment _alignment = ContentAlignment.TopRight;

		/// <summary>
		/// Initializes a new legend.
		/// </summary>
		public MapLegend()
		{
			// Changes to the items are passed on through this legend.
			_items.SetNotify(this);
		}

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		[C1Category("Appearance"), C1Description("MapLegend.Title", "Gets or sets the title.")]
		[DefaultValue(null)]
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				NotifyChanges();
			}
		}

		/// <summary>
		/// Gets or sets where in the map the legend stands.
		/// </summary>
		[C1Category("Layout"), C1Description("MapLegend.Alignment", "Gets or sets where in the map the legend stands.")]
		[DefaultValue(ContentAlignment.TopRight)]
		public ContentAlignment Alignment
		{
			get { return _alignment; }
			set
			{
				_alignment = value;
				NotifyChanges();
			}
		}

		/// <summary>
		/// Gets the items of the legend.
		/// </summary>
		[C1Category("Data"), C1Description("MapLegend.Items", "Gets the items of the legend.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(MapLegendItemsCollectionEditor), typeof(UITypeEditor))]
		public MapCollectionBase<MapLegendItem> Items
		{
			get { return _items; }
		}

		internal override void Draw(Graphics g, C1Map map)
		{
			var font = map.Font;
			// Each line is as tall as the font or the swatch, whichever is taller, plus two; e.g.
			// a 15-pixel font gives 17.
			float lineHeight = Math.Max(font.GetHeight(g), Swatch) + 2;
			float width = string.IsNullOrEmpty(_title) ? 0 : g.MeasureString(_title, font).Width;
			foreach (var item in _items)
				width = Math.Max(width, Swatch + 4 + g.MeasureString(item.Label ?? "", font).Width);
			// The title takes a line only when it is not empty.
			int lines = _items.Count + (string.IsNullOrEmpty(_title) ? 0 : 1);
			var size = new SizeF(width + 2 * Padding, lines * lineHeight + 2 * Padding);

			var client = map.ClientRectangle;
			float x = client.Left + Margin, y = client.Top + Margin;
			// ContentAlignment values are single bits, so these masks pick the column and the row;
			// left and top keep the margin position.
			if ((_alignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
				x = client.Left + (client.Width - size.Width) / 2;
			else if ((_alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
				x = client.Right - Margin - size.Width;
			if ((_alignment & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
				y = client.Top + (client.Height - size.Height) / 2;
			else if ((_alignment & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
				y = client.Bottom - Margin - size.Height;
			// Kept so the rectangle last drawn is known after painting.
			Bounds = new RectangleF(new PointF(x, y), size);

			// Alpha 220 lets the map show faintly through the background.
			using (var back = new SolidBrush(Color.FromArgb(220, Color.White)))
				g.FillRectangle(back, Bounds);
			g.DrawRectangle(Pens.Gray, x, y, size.Width, size.Height);
			using (var text = new SolidBrush(map.ForeColor))
			{
				float top = y + Padding;
				if (!string.IsNullOrEmpty(_title))
				{
					g.DrawString(_title, font, text, x + Padding, top);
					top += lineHeight;
				}
				foreach (var item in _items)
				{
					using (var swatch = new SolidBrush(item.Color))
						g.FillRectangle(swatch, x + Padding, top + (lineHeight - Swatch) / 2, Swatch, Swatch);
					g.DrawString(item.Label ?? "", font, text, x + Padding + Swatch + 4, top);
					top += lineHeight;
				}
			}
		}

		/// <summary>
		/// Returns the title, as the collection editor lists it.
		/// </summary>
		public override string ToString()
		{
			return _title ?? GetType().Name;
		}
	}
}
