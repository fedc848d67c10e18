using System.ComponentModel;
using System.Drawing;
using C1.Win.Map.Localization;

namespace C1.Win.Map
{
	/// <summary>
	/// The outline of a vector item: its color and width.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class StrokeStyle : NotifyObject
	{
		private Color _color = Color.Black;
		private float _width = 1;

		/// <summary>
		/// Gets or sets the outline color.
		/// </summary>
		[C1Category("Appearance"), C1Description("StrokeStyle.Color", "Gets or sets the outline color.")]
		public Color Color
		{
			get { return _color; }
			set
			{
				if (_color == value)
					return;
				_color = value;
				NotifyChanges();
			}
		}

		/// <summary>
		/// Gets or sets the outline width in pixels; 0 or less draws no outline.
		/// </summary>
		[C1Category("Appearance"), C1Description("StrokeStyle.Width", "Gets or sets the outline width in pixels.")]
		[DefaultValue(1f)]
		public float Width
		{
			get { return _width; }
			set
			{
				if (_width == value)
					return;
				_width = value;
				NotifyChanges();
			}
		}
	}
}
