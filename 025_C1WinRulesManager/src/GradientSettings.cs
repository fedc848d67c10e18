using System.Drawing;
using C1.Win.RulesManager.Model;

namespace C1.Win.RulesManager
{
	/// <summary>
	/// The colour scale of a rule: the colours of the smallest and the largest value in its range.
	/// </summary>
	public class GradientSettings : BaseNotifyPropertyChanged
	{
		private Color _minColor = Color.White, _maxColor = Color.Red;

		/// <summary>Gets or sets the colour of the smallest value.</summary>
		public Color MinColor { get { return _minColor; } set { SetProperty(ref _minColor, value); } }

		/// <summary>Gets or sets the colour of the largest value.</summary>
		public Color MaxColor { get { return _maxColor; } set { SetProperty(ref _maxColor, value); } }
	}
}
