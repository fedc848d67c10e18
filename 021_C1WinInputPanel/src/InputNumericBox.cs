using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A numeric up-down box; bound, each change of its value is written to the field.
	/// </summary>
	public class InputNumericBox : InputComponent
	{
		private NumericUpDown Box
		{
			get { return (NumericUpDown)Control; }
		}

		internal override Control CreateControl()
		{
			var box = new NumericUpDown { Width = 100, Minimum = decimal.MinValue, Maximum = decimal.MaxValue };
			box.ValueChanged += (s, e) => CommitValue();
			return box;
		}

		/// <summary>Gets or sets the number of decimal places shown.</summary>
		[DefaultValue(0)]
		public int DecimalPlaces
		{
			get { return Box.DecimalPlaces; }
			set { Box.DecimalPlaces = value; }
		}

		internal override bool SupportsValue
		{
			get { return true; }
		}

		internal override object Value
		{
			get { return Box.Value; }
			set
			{
				decimal number = value is DBNull || value == null ? 0m : Convert.ToDecimal(value, CultureInfo);
				Box.Value = Math.Max(Box.Minimum, Math.Min(Box.Maximum, number));
			}
		}
	}
}
