using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using C1.Win.Input.Localization;
using C1.Win.Input.Validation;

namespace C1.Win.Input.Formating
{
	using Strings = C1.Win.Input.Localization.Strings;

	/// <summary>
	/// The mask engine of a masked text box. The edit mask holds placeholders: '0' a digit, '9' a digit
	/// or space, '#' a digit, space or sign, 'L' a letter, '?' a letter or space, 'A' a letter or digit,
	/// 'a' a letter, digit or space, '&amp;' any character, 'C' any character or space, and the
	/// <see cref="CustomPlaceholders"/>; '&gt;' and '&lt;' turn the letters after them to upper or lower
	/// case, '|' ends that, '\' makes the next character a literal; any other character is a literal.
	/// Typed characters go to the next placeholder that takes them; others are rejected.
	/// </summary>
	[TypeConverter(typeof(GenericInheritConverter))]
	public class MaskInfo
	{
		private const string ReservedChars = "09#L?Aa&C<>|\\";

		private readonly IMaskInfoHolder _holder;
		private string _editMask;
		private Position[] _positions = new Position[0];
		private bool _caseSensitive;
		private bool _emptyAsNull;
		private string _errorMessage = "";

		private struct Position
		{
			public char Mask;      // the placeholder, or '\0' for a literal
			public char Literal;
			public CharacterCasing Casing;
			public bool Optional;
		}

		internal MaskInfo(IMaskInfoHolder holder, bool autoTabWhenFilled)
		{
			_holder = holder;
			AutoTabWhenFilled = autoTabWhenFilled;
			CustomPlaceholders = new PlaceholderCollection(ReservedChars);
		}

		/// <summary>Gets or sets the edit mask; null or empty turns the mask off.</summary>
		[DefaultValue(null)]
		public string EditMask
		{
			get { return _editMask; }
			set
			{
				_editMask = string.IsNullOrEmpty(value) ? null : value;
				_positions = Parse(_editMask);
			}
		}

		/// <summary>Gets or sets the character shown at an empty placeholder.</summary>
		[DefaultValue('_')]
		public char PromptChar
		{
			get { return _promptChar; }
			set
			{
				if (char.IsControl(value))
					throw new ArgumentException(Strings.MiscStrings.ErrNonPrintablePromptChar);
				_promptChar = value;
			}
		}
		private char _promptChar = '_';

		/// <summary>Gets or sets a value indicating whether the stored value keeps the literals.</summary>
		[DefaultValue(false)]
		public bool SaveLiterals { get; set; }

		/// <summary>Gets or sets a value indicating whether the focus moves on when the last placeholder is filled.</summary>
		[DefaultValue(false)]
		public bool AutoTabWhenFilled { get; set; }

		/// <summary>Gets the placeholders defined in addition to the standard ones.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PlaceholderCollection CustomPlaceholders { get; }

		/// <summary>Gets or sets which settings come from the control.</summary>
		[DefaultValue(MaskInfoInheritProperties.All)]
		[Browsable(false)]
		public MaskInfoInheritProperties Inherit { get; set; } = MaskInfoInheritProperties.All;

		/// <summary>Gets or sets a value indicating whether custom placeholders compare case-sensitively.</summary>
		public bool CaseSensitive
		{
			get { return (Inherit & MaskInfoInheritProperties.CaseSensitive) != 0 ? _holder.CaseSensitive : _caseSensitive; }
			set { _caseSensitive = value; Inherit &= ~MaskInfoInheritProperties.CaseSensitive; }
		}

		/// <summary>Gets or sets a value indicating whether an empty mask gives DBNull.</summary>
		public bool EmptyAsNull
		{
			get { return (Inherit & MaskInfoInheritProperties.EmptyAsNull) != 0 ? _holder.EmptyAsNull : _emptyAsNull; }
			set { _emptyAsNull = value; Inherit &= ~MaskInfoInheritProperties.EmptyAsNull; }
		}

		/// <summary>Gets or sets the error message.</summary>
		public string ErrorMessage
		{
			get { return (Inherit & MaskInfoInheritProperties.ErrorMessage) != 0 ? _holder.GetErrorMessage() : _errorMessage; }
			set { _errorMessage = value ?? ""; Inherit &= ~MaskInfoInheritProperties.ErrorMessage; }
		}

		/// <summary>Gets the text without prompts, and without literals unless <see cref="SaveLiterals"/> is set.</summary>
		[Browsable(false)]
		public string StoredText
		{
			get { return GetStoredText(Display(_holder.Text)); }
		}

		internal bool IsActive
		{
			get { return _positions.Length > 0; }
		}

		/// <summary>Resets the settings to their defaults.</summary>
		public void Reset()
		{
			EditMask = null;
			_promptChar = '_';
			SaveLiterals = false;
			AutoTabWhenFilled = false;
			CustomPlaceholders.Clear();
			Inherit = MaskInfoInheritProperties.All;
			_errorMessage = "";
			_holder.Update();
		}

		private static Position[] Parse(string mask)
		{
			if (mask == null)
				return new Position[0];
			var list = new System.Collections.Generic.List<Position>();
			var casing = CharacterCasing.Normal;
			for (int i = 0; i < mask.Length; i++)
			{
				char c = mask[i];
				switch (c)
				{
					case '>': casing = CharacterCasing.Upper; continue;
					case '<': casing = CharacterCasing.Lower; continue;
					case '|': casing = CharacterCasing.Normal; continue;
					case '\\':
						if (i + 1 < mask.Length)
							list.Add(new Position { Literal = mask[++i] });
						continue;
				}
				list.Add(new Position { Mask = c, Casing = casing, Optional = c == '9' || c == '#' || c == '?' || c == 'a' || c == 'C' });
			}
			return list.ToArray();
		}

		private bool IsPlaceholder(int i)
		{
			char m = _positions[i].Mask;
			return m != '\0' && ("09#L?Aa&C".IndexOf(m) >= 0 || CustomPlaceholders.Contains(m));
		}

		private char LiteralAt(int i)
		{
			return _positions[i].Mask == '\0' ? _positions[i].Literal : _positions[i].Mask;
		}

		/// <summary>Checks a character against the placeholder at a position, and gives it in the case the position asks.</summary>
		internal bool Accepts(int i, ref char c)
		{
			var p = _positions[i];
			bool ok;
			switch (p.Mask)
			{
				case '0': ok = char.IsDigit(c); break;
				case '9': ok = char.IsDigit(c) || c == ' '; break;
				case '#': ok = char.IsDigit(c) || c == ' ' || c == '+' || c == '-'; break;
				case 'L': ok = char.IsLetter(c); break;
				case '?': ok = char.IsLetter(c) || c == ' '; break;
				case 'A': ok = char.IsLetterOrDigit(c); break;
				case 'a': ok = char.IsLetterOrDigit(c) || c == ' '; break;
				case '&': ok = !char.IsControl(c) && c != ' '; break;
				case 'C': ok = !char.IsControl(c); break;
				default:
					var custom = CustomPlaceholders.GetItem(p.Mask);
					ok = custom != null && (CaseSensitive || custom.CaseSensitive ? custom.LookupChars.IndexOf(c) >= 0 : custom.Accepts(c));
					break;
			}
			if (ok && p.Casing == CharacterCasing.Upper)
				c = char.ToUpper(c, _holder.CultureInfo);
			else if (ok && p.Casing == CharacterCasing.Lower)
				c = char.ToLower(c, _holder.CultureInfo);
			return ok;
		}

		/// <summary>Gets the text laid over the mask: literals in place, prompts at the empty placeholders.</summary>
		internal string Display(string text)
		{
			text = text ?? "";
			var sb = new StringBuilder(_positions.Length);
			for (int i = 0; i < _positions.Length; i++)
			{
				if (!IsPlaceholder(i))
					sb.Append(LiteralAt(i));
				else if (i < text.Length && text[i] != ' ' && text[i] != _promptChar)
					sb.Append(text[i]);
				else
					sb.Append(_promptChar);
			}
			return sb.ToString();
		}

		internal string GetStoredText(string display)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < _positions.Length && i < display.Length; i++)
			{
				if (IsPlaceholder(i))
				{
					if (display[i] != _promptChar)
						sb.Append(display[i]);
				}
				else if (SaveLiterals)
				{
					sb.Append(display[i]);
				}
			}
			return sb.ToString();
		}

		/// <summary>Gets a value indicating whether every required placeholder holds a character.</summary>
		internal bool IsComplete(string display)
		{
			for (int i = 0; i < _positions.Length; i++)
			{
				if (IsPlaceholder(i) && !_positions[i].Optional && (i >= display.Length || display[i] == _promptChar))
					return false;
			}
			return true;
		}

		private int NextPlaceholder(int from, int step)
		{
			for (int i = from; i >= 0 && i < _positions.Length; i += step)
			{
				if (IsPlaceholder(i))
					return i;
			}
			return -1;
		}

		/// <summary>Applies a typed character at the caret; returns false when the mask rejects it.</summary>
		internal bool ProcessChar(char c)
		{
			string display = Display(_holder.Text);
			int caret = _holder.SelectionStart;
			if (caret < display.Length && !IsPlaceholder(caret) && LiteralAt(caret) == c)
			{
				// Typing the literal that stands at the caret steps over it.
				_holder.Select(caret + 1, 0);
				return true;
			}
			int pos = NextPlaceholder(caret, 1);
			if (pos < 0 || !Accepts(pos, ref c))
			{
				_holder.RaiseInvalidInput();
				return false;
			}
			var chars = display.ToCharArray();
			chars[pos] = c;
			SetDisplay(new string(chars));
			int next = NextPlaceholder(pos + 1, 1);
			_holder.Select(next < 0 ? chars.Length : next, 0);
			if (next < 0 && AutoTabWhenFilled)
				_holder.TabToNextControl(true, false);
			return true;
		}

		/// <summary>Clears the placeholder before the caret (backspace) or at it (delete), or the selected ones.</summary>
		internal void ProcessDelete(bool backspace)
		{
			var chars = Display(_holder.Text).ToCharArray();
			int start = _holder.SelectionStart;
			int length = _holder.SelectionLength;
			if (length == 0)
			{
				int pos = backspace ? NextPlaceholder(start - 1, -1) : NextPlaceholder(start, 1);
				if (pos < 0)
					return;
				start = pos;
				length = 1;
			}
			for (int i = start; i < start + length && i < chars.Length; i++)
			{
				if (IsPlaceholder(i))
					chars[i] = _promptChar;
			}
			SetDisplay(new string(chars));
			_holder.Select(start, 0);
		}

		private void SetDisplay(string display)
		{
			if (display == _holder.Text)
				return;
			_holder.SetText(display);
			_holder.StoredValueChanged();
		}

		/// <summary>Lays the current text over the mask, as when the mask is set or the control gets focus.</summary>
		internal void UpdateDisplay()
		{
			if (IsActive)
				_holder.InternalSetText(Display(_holder.Text));
		}
	}
}
