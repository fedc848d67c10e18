using System.Drawing;
using System.Globalization;
using C1.Chart;
using C1.Win.Document.Serialization;

namespace C1.Win.FlexReport.FlexChart
{
	/// <summary>
	/// Fill, stroke and font of a chart element; an unset value falls back to the parent style.
	/// </summary>
	public class ChartStyle : IC1Serializable
	{
		private readonly IStyleOwner _owner;
		private readonly ChartStyle _parent;
		private Color _fillColor, _strokeColor;

		public ChartStyle(IStyleOwner owner, ChartStyle parent)
		{
			_owner = owner;
			_parent = parent;
			Font = new FontHolder();
		}

		public Color FillColor
		{
			// An empty colour reads through to the parent; with no parent, the empty colour itself
			// is returned.
			get { return _fillColor.IsEmpty && _parent != null ? _parent.FillColor : _fillColor; }
			set { _fillColor = value; OnChanged(); }
		}

		public Color StrokeColor
		{
			get { return _strokeColor.IsEmpty && _parent != null ? _parent.StrokeColor : _strokeColor; }
			set { _strokeColor = value; OnChanged(); }
		}

		public FontHolder Font { get; private set; }

		private void OnChanged()
		{
			if (_owner != null)
				_owner.OnStyleChanged();
		}

		/// <summary>
		/// Only the style's own colours count; inherited colours and the font are not written.
		/// </summary>
		internal bool ShouldSerialize()
		{
			return !_fillColor.IsEmpty || !_strokeColor.IsEmpty;
		}

		internal void Reset()
		{
			_fillColor = _strokeColor = Color.Empty;
			Font.Font = null;
		}

		/// <summary>
		/// Only own values are copied, so colours the source inherits stay inherited here. The font
		/// is left as it is when the source has none of its own.
		/// </summary>
		internal void AssignFrom(ChartStyle source)
		{
			_fillColor = source._fillColor;
			_strokeColor = source._strokeColor;
			if (source.Font.HasOwnFont)
				Font.Font = source.Font.Font;
		}

		/// <summary>Sets the chart engine's style: colours as ARGB values, null where unset.</summary>
		internal void CopyTo(_Style dst)
		{
			// These are the effective colours, so a parent's colours are included.
			Color fill = FillColor, stroke = StrokeColor;
			dst.Fill = fill.IsEmpty ? null : (object)fill.ToArgb();
			dst.Stroke = stroke.IsEmpty ? null : (object)stroke.ToArgb();
		}

		#region IC1Serializable

		/// <summary>
		/// Colours are written as eight hex digits of ARGB; opaque red, for example, is FFFF0000.
		/// </summary>
		private static string ToString(Color c)
		{
			return c.IsEmpty ? null : c.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A null or empty string reads back as Color.Empty; text that is not hex throws.
		/// </summary>
		private static Color ToColor(string s)
		{
			return string.IsNullOrEmpty(s) ? Color.Empty : Color.FromArgb(int.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
		}

		void IC1Serializable.Serialize(C1WriterBase writer)
		{
			writer.WriteIfNotNullOrEmpty("FillColor", ToString(_fillColor));
			writer.WriteIfNotNullOrEmpty("StrokeColor", ToString(_strokeColor));
		}

		void IC1Serializable.Deserialize(C1ReaderBase reader)
		{
			while (reader.ReadProp())
				((IC1Serializable)this).ReadProp(reader);
		}

		/// <summary>
		/// This method ignores other property names.
		/// </summary>
		void IC1Serializable.ReadProp(C1ReaderBase reader)
		{
			switch (reader.PropName)
			{
				case "FillColor": _fillColor = ToColor(reader.ReadString()); break;
				case "StrokeColor": _strokeColor = ToColor(reader.ReadString()); break;
			}
		}

		#endregion
	}
}
