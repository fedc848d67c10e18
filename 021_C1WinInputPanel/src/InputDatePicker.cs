using System;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A date picker; it shows dates in the panel culture's short date pattern.
	/// </summary>
	public class InputDatePicker : InputComponent
	{
		internal DateTimePicker Picker
		{
			get { return (DateTimePicker)Control; }
		}

		internal override Control CreateControl()
		{
			// The Custom format is required for CustomFormat, the culture pattern, to take effect.
			var picker = new DateTimePicker { Width = 120, Format = DateTimePickerFormat.Custom };
			picker.ValueChanged += (s, e) => CommitValue();
			return picker;
		}

		internal virtual string Pattern
		{
			get { return CultureInfo.DateTimeFormat.ShortDatePattern; }
		}

		internal override void UpdateCultureInfo()
		{
			Picker.CustomFormat = Pattern;
			base.UpdateCultureInfo();
		}

		internal override void OnBound()
		{
			// The culture comes from the panel, so the pattern is set again on binding.
			Picker.CustomFormat = Pattern;
		}

		internal override bool SupportsValue
		{
			get { return true; }
		}

		internal override object Value
		{
			get { return Picker.Value; }
			set
			{
				// Non-dates, including DBNull, leave the picker's date unchanged.
				if (value is DateTime)
					Picker.Value = (DateTime)value;
			}
		}
	}
}
