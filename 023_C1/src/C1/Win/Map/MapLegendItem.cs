using System.ComponentModel;
using System.Drawing;
using C1.Win.Map.Localization;

namespace C1.Win.Map
{
	/// <summary>
	/// A line of a legend: a color swatch and its label.
	/// </summary>
	public class MapLegendItem : NotifyObject
	{
		private string _label;
		private Color _color = Color.Gray;

		/// <summary>
		/// Gets or sets the label.
		/// </summary>
		[C1Category("Appearance"), C1Description("MapLegendItem.Label", "Gets or sets the label.")]
		[DefaultValue(null)]
		public string Label
		{
			get { return _label; }
			set
			{
				_label = value;
				NotifyChanges();
			}
		}

		/// <summary>
		/// Gets or sets the color of the swatch.
		/// </summary>
		[C1Category("Appearance"), C1Description("MapLegendItem.Color", "Gets or sets the color of the swatch.")]
		public Color Color
		{
			get { return _color; }
			set
			{
				_color = value;
				NotifyChanges();
			}
		}

		/// <summary>
		/// Returns the label, as the collection editor lists it.
		/// </summary>
		public override string ToString()
		{
			return _label ?? GetType().Name;
		}
	}
}
