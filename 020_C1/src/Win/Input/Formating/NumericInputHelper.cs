using System;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.Input.Formating
{
	/// <summary>
	/// The numeric engine of a numeric edit while it edits: it lets only a number be typed (digits, one
	/// decimal separator, a leading minus), handles the sign keys, and reads the typed number back in the
	/// control's data type.
	/// </summary>
	internal class NumericInputHelper
	{
		private readonly INumericControl _control;
		private Type _dataType = typeof(decimal);

		public NumericInputHelper(INumericControl control)
		{
			_control = control;
			NumericField = new NumericFieldEditor(this);
		}

		/// <summary>Gets or sets a value indicating whether the helper owns the text (the control edits).</summary>
		public bool Active { get; set; }

		/// <summary>Gets or sets the special keys the helper handles.</summary>
		public NumericInputKeys NumericInputKeys { get; set; } = NumericInputKeys.Standard;

		/// <summary>Gets the clipboard operations on the typed number.</summary>
		public NumericFieldEditor NumericField { get; }

		private NumberFormatInfo NumberFormat
		{
			get { return _control.CultureInfo.NumberFormat; }
		}

		private bool IsInteger
		{
			get
			{
				return _dataType == typeof(byte) || _dataType == typeof(sbyte) || _dataType == typeof(short) || _dataType == typeof(ushort)
					|| _dataType == typeof(int) || _dataType == typeof(uint) || _dataType == typeof(long) || _dataType == typeof(ulong);
			}
		}

		/// <summary>Takes the format and the data type to edit; only numeric types can be edited.</summary>
		public bool SetFormat(FormatType formatType, string customFormat, Type dataType)
		{
			if (dataType == null || !dataType.IsNumericType())
				return false;
			_dataType = dataType;
			return true;
		}

		/// <summary>Starts editing a value: its plain number text, without group separators.</summary>
		public void SetData(object value)
		{
			Active = true;
			string text = Utils.Util.IsObjectDbNull(value) ? string.Empty : Convert.ToString(value, _control.CultureInfo);
			SetText(text);
		}

		/// <summary>Starts editing with a lone minus sign typed.</summary>
		public void SetMinusData()
		{
			Active = true;
			SetText(NumberFormat.NegativeSign);
		}

		/// <summary>Reads the typed number in the data type; empty text or a lone sign is DBNull.</summary>
		public object GetData()
		{
			string text = _control.Text.Trim();
			if (text.Length == 0 || text == NumberFormat.NegativeSign)
				return DBNull.Value;
			decimal number = decimal.Parse(text, NumberStyles.Number, _control.CultureInfo);
			return Convert.ChangeType(number, _dataType, _control.CultureInfo);
		}

		/// <summary>Gets a value indicating whether a text change is to be processed; every change of the number is.</summary>
		public bool OnTextChanged()
		{
			return true;
		}

		public void OnKeyDown(KeyEventArgs e)
		{
			if (!Active)
				return;
			if (e.KeyCode == Keys.F9 && (NumericInputKeys & NumericInputKeys.F9) != 0)
			{
				ToggleSign(null);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Decimal && (NumericInputKeys & NumericInputKeys.Decimal) != 0 && !IsInteger)
			{
				InsertDecimalSeparator();
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}

		public void OnKeyPress(KeyPressEventArgs e)
		{
			if (!Active || char.IsControl(e.KeyChar))
				return;
			// Every printable key is handled here: it is either applied to the number or dropped.
			e.Handled = true;
			char c = e.KeyChar;
			var nf = NumberFormat;
			string text = _control.Text;
			int start = _control.SelectionStart;
			int length = _control.SelectionLength;

			if (char.IsDigit(c))
			{
				Replace(text, start, length, c.ToString());
			}
			else if (nf.NumberDecimalSeparator.IndexOf(c) == 0 && !IsInteger)
			{
				InsertDecimalSeparator();
			}
			else if (nf.NegativeSign.IndexOf(c) == 0 && (NumericInputKeys & NumericInputKeys.Minus) != 0)
			{
				ToggleSign(null);
			}
			else if (nf.PositiveSign.IndexOf(c) == 0 && (NumericInputKeys & NumericInputKeys.Plus) != 0)
			{
				ToggleSign(false);
			}
		}

		private void InsertDecimalSeparator()
		{
			string text = _control.Text;
			string separator = NumberFormat.NumberDecimalSeparator;
			int start = _control.SelectionStart;
			int length = _control.SelectionLength;
			int existing = text.IndexOf(separator, StringComparison.Ordinal);
			if (existing >= 0 && (existing < start || existing >= start + length))
			{
				// A second separator only moves the caret behind the first one.
				_control.Select(existing + separator.Length, 0);
				return;
			}
			Replace(text, start, length, separator);
		}

		/// <summary>Negates the number (null), or makes it positive (false).</summary>
		private void ToggleSign(bool? negative)
		{
			string sign = NumberFormat.NegativeSign;
			string text = _control.Text;
			int caret = _control.SelectionStart;
			bool isNegative = text.StartsWith(sign, StringComparison.Ordinal);
			bool makeNegative = negative ?? !isNegative;
			if (isNegative == makeNegative)
				return;
			if (makeNegative)
			{
				SetText(sign + text);
				_control.Select(caret + sign.Length, 0);
			}
			else
			{
				SetText(text.Substring(sign.Length));
				_control.Select(Math.Max(0, caret - sign.Length), 0);
			}
		}

		private void Replace(string text, int start, int length, string insert)
		{
			string result = text.Substring(0, start) + insert + text.Substring(start + length);
			if (result.Length > _control.GetMaxLength())
				return;
			SetText(result);
			_control.Select(start + insert.Length, 0);
		}

		private void SetText(string text)
		{
			_control.SetText(text, true);
		}

		/// <summary>
		/// Clipboard operations on the selected part of the number.
		/// </summary>
		internal class NumericFieldEditor
		{
			private readonly NumericInputHelper _owner;

			public NumericFieldEditor(NumericInputHelper owner)
			{
				_owner = owner;
			}

			public void Clear()
			{
				var control = _owner._control;
				int start = control.SelectionStart;
				int length = control.SelectionLength;
				if (length == 0)
					return;
				_owner.SetText(control.Text.Remove(start, length));
				control.Select(start, 0);
			}

			public void Copy()
			{
				var control = _owner._control;
				if (control.SelectionLength > 0)
					Clipboard.SetText(control.Text.Substring(control.SelectionStart, control.SelectionLength));
			}

			public void Cut()
			{
				Copy();
				Clear();
			}
		}
	}
}
