// Stand-in for C1.WPF.Input's C1NumericBox: a number entry box.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using C1.WPF.Core;

namespace C1.WPF.Input
{
	/// <summary>
	/// A text box that holds a number; typing a number changes <see cref="Value"/>.
	/// </summary>
	public class C1NumericBox : ContentControl
	{
		readonly TextBox _text = new TextBox();

		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(C1NumericBox),
			new PropertyMetadata(0.0, (d, e) => ((C1NumericBox)d).OnValueChanged((double)e.OldValue, (double)e.NewValue)));

		public C1NumericBox()
		{
			Content = _text;
			_text.Text = "0";
			_text.TextChanged += (s, e) =>
			{
				double value;
				if (double.TryParse(_text.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
					Value = value;
			};
		}

		public double Value
		{
			get { return (double)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public event EventHandler<PropertyChangedEventArgs<double>> ValueChanged;

		void OnValueChanged(double oldValue, double newValue)
		{
			if (_text.Text != newValue.ToString(CultureInfo.CurrentCulture))
				_text.Text = newValue.ToString(CultureInfo.CurrentCulture);
			if (ValueChanged != null)
				ValueChanged(this, new PropertyChangedEventArgs<double>(oldValue, newValue));
		}
	}
}
