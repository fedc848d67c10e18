using System.ComponentModel;
using System.Drawing;
using C1.Win.Map.Localization;

namespace C1.Win.Map
{
	/// <summary>
	/// The marker of a placemark: its shape, its size and its caption.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class MarkerStyle : NotifyObject
	{
		private CustomShape _shape;
		private SizeF _size = new SizeF(10, 10);
		private string _caption;

		/// <summary>
		/// Gets or sets the custom shape of the marker; null draws a circle.
		/// </summary>
		[C1Category("Appearance"), C1Description("MarkerStyle.Shape", "Gets or sets the custom shape of the marker.")]
		[DefaultValue(null)]
		public CustomShape Shape
		{
			get { return _shape; }
			set
			{
				if (_shape == value)
					return;
				if (_shape != null)
					_shape.SetNotify(null);
				_shape = value;
				if (_shape != null)
					_shape.SetNotify(this);
				NotifyChanges();
			}
		}

		/// <summary>
		/// Gets or sets the size of the marker in pixels.
		/// </summary>
		[C1Category("Appearance"), C1Description("MarkerStyle.Size", "Gets or sets the size of the marker in pixels.")]
		public SizeF Size
		{
			get { return _size; }
			set
			{
				if (_size == value)
					return;
				_size = value;
				NotifyChanges();
			}
		}

		/// <summary>
		/// Gets or sets the text shown beside the marker.
		/// </summary>
		[C1Category("Appearance"), C1Description("MarkerStyle.Caption", "Gets or sets the text shown beside the marker.")]
		[DefaultValue(null)]
		public string Caption
		{
			get { return _caption; }
			set
			{
				if (_caption == value)
					return;
				_caption = value;
				NotifyChanges();
			}
		}
	}
}
