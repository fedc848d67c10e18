using System.Drawing;
using C1.Win.CoditionalFormatting;
using C1.Win.RulesManager.Model;

namespace C1.Win.RulesManager
{
	/// <summary>
	/// The style a rule gives the items meeting its condition. With a <see cref="Gradient"/>, the back
	/// colour runs between the gradient's colours along the item's value.
	/// </summary>
	public class ItemStyle : BaseNotifyPropertyChanged, IItemStyle
	{
		private Color _backColor, _foreColor, _borderColor;
		private FontStyle _fontStyle;
		private ContentAlignment _textAlignment;
		private Image _icon;
		private GradientSettings _gradient;

		/// <summary>Gets or sets the background color; empty for none.</summary>
		public Color BackColor { get { return _backColor; } set { SetProperty(ref _backColor, value); } }

		/// <summary>Gets or sets the text color; empty for none.</summary>
		public Color ForeColor { get { return _foreColor; } set { SetProperty(ref _foreColor, value); } }

		/// <summary>Gets or sets the border color; empty for none.</summary>
		public Color BorderColor { get { return _borderColor; } set { SetProperty(ref _borderColor, value); } }

		/// <summary>Gets or sets the font style of the text.</summary>
		public FontStyle FontStyle { get { return _fontStyle; } set { SetProperty(ref _fontStyle, value); } }

		/// <summary>Gets or sets the text alignment; the default value for none.</summary>
		public ContentAlignment TextAlignment { get { return _textAlignment; } set { SetProperty(ref _textAlignment, value); } }

		/// <summary>Gets or sets the icon; null for none.</summary>
		public Image Icon { get { return _icon; } set { SetProperty(ref _icon, value); } }

		/// <summary>Gets or sets the colour scale; null for a plain style.</summary>
		public GradientSettings Gradient { get { return _gradient; } set { SetProperty(ref _gradient, value); } }

		object IItemStyle.GetAttribute(string name)
		{
			return null;
		}

		Image IItemStyle.GetHistogramImage(Rectangle bounds)
		{
			return null;
		}

		/// <summary>
		/// Returns this style with the back colour the gradient gives a value between the bounds.
		/// </summary>
		internal ItemStyle ForValue(float value, BoundaryValue bounds)
		{
			float f = bounds.Max > bounds.Min ? (value - bounds.Min) / (bounds.Max - bounds.Min) : 0;
			f = f < 0 ? 0 : f > 1 ? 1 : f;
			Color a = _gradient.MinColor, b = _gradient.MaxColor;
			var s = (ItemStyle)MemberwiseClone();
			s._backColor = Color.FromArgb((int)(a.A + (b.A - a.A) * f), (int)(a.R + (b.R - a.R) * f), (int)(a.G + (b.G - a.G) * f), (int)(a.B + (b.B - a.B) * f));
			return s;
		}
	}
}
