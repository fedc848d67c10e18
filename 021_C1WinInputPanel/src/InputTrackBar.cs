using System;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A track bar; bound, its value is written to the field when it moves.
	/// </summary>
	public class InputTrackBar : InputComponent
	{
		internal TrackBar Bar
		{
			get { return (TrackBar)Control; }
		}

		internal override Control CreateControl()
		{
			var bar = new TrackBar { Width = 120, AutoSize = false, Height = 30 };
			bar.ValueChanged += (s, e) => CommitValue();
			return bar;
		}

		internal override bool SupportsValue
		{
			get { return true; }
		}

		internal override object Value
		{
			get { return Bar.Value; }
			set { Bar.Value = value is DBNull || value == null ? Bar.Minimum : Math.Max(Bar.Minimum, Math.Min(Bar.Maximum, Convert.ToInt32(value, CultureInfo))); }
		}
	}
}
