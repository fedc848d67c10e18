using System.ComponentModel;
using System.Drawing;
using C1.Win.Map.Localization;

namespace C1.Win.Map
{
	/// <summary>
	/// The look of a vector item: its fill, its outline and its marker.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Style : NotifyObject
	{
		private Color _backColor = Color.Empty;
		private readonly StrokeStyle _stroke = new StrokeStyle();
		private readonly MarkerStyle _marker = new MarkerStyle();

		/// <summary>
		/// Initializes a new style.
		/// </summary>
		public Style()
		{
			_stroke.SetNotify(this);
			_marker.SetNotify(this);
		}

		/// <summary>
		/// Gets or sets the fill color; empty fills nothing.
		/// </summary>
		[C1Category("Appearance"), C1Description("Style.BackColor", "Gets or sets the fill color.")]
		public Color BackColor
		{
			get { return _backColor; }
			set
			{
				if (_backColor == value)
					return;
				_backColor = value;
				NotifyChanges();
			}
		}

		/// <summary>
		/// Gets the outline style.
		/// </summary>
		[C1Category("Appearance"), C1Description("Style.Stroke", "Gets the outline style.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StrokeStyle Stroke
		{
			get { return _stroke; }
		}

		/// <summary>
		/// Gets the marker style of placemarks.
		/// </summary>
		[C1Category("Appearance"), C1Description("Style.Marker", "Gets the marker style of placemarks.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MarkerStyle Marker
		{
			get { return _marker; }
		}
	}
}
