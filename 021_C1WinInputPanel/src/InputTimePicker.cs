using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A time picker; it shows times in the panel culture's short time pattern.
	/// </summary>
	public class InputTimePicker : InputDatePicker
	{
		internal override Control CreateControl()
		{
			var picker = (DateTimePicker)base.CreateControl();
			picker.ShowUpDown = true;
			return picker;
		}

		internal override string Pattern
		{
			get { return CultureInfo.DateTimeFormat.ShortTimePattern; }
		}
	}
}
