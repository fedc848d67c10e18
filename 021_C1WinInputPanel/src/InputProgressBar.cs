using System;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A progress bar that shows a bound number.
	/// </summary>
	public class InputProgressBar : InputComponent
	{
		internal ProgressBar Bar
		{
			get { return (ProgressBar)Control; }
		}

		internal override Control CreateControl()
		{
			return new ProgressBar { Width = 120, Height = 20 };
		}

		internal override bool SupportsValue
		{
			get { return true; }
		}

		internal override object Value
		{
			get { return Bar.Value; }
			// Null or DBNull shows the minimum; other values convert with the panel's culture and
			// are clamped, since the bar rejects values out of its range.
			set { Bar.Value = value is DBNull || value == null ? Bar.Minimum : Math.Max(Bar.Minimum, Math.Min(Bar.Maximum, Convert.ToInt32(value, CultureInfo))); }
		}
	}
}
