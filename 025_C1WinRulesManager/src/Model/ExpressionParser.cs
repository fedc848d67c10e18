/*
 * Turns a condition type and one or two operand texts into an expression on the current field, and
 * parses such text back into the same parts. CurrentFieldName must be set before either call,
 * because both read the bracketed name cached in _fullName. Parsing looks for the shapes
 * CreateExpression writes; other text comes back as Formula with the whole text in formula1.
 */
using System;

namespace C1.Win.RulesManager.Model
{
	internal class ExpressionParser
	{
		private string _name;
		private string _fullName;

		public string CurrentFieldName
		{
			get { return _name; }
			// Rebuilds the bracketed form only on a change, e.g. Price gives [Price], which is
			// what both methods insert and search for.
			set
			{
				if (_name != value)
				{
					_name = value;
					_fullName = "[" + _name + "]";
				}
			}
		}

		/// <summary>
		/// formula2 is used only by the two range cases; Formula and any other unlisted type return
		/// formula1 unchanged, so raw formulas pass straight through.
		/// </summary>
		public string CreateExpression(ExpressionType condition, string formula1, string formula2)
		{
			switch (condition)
			{
				case ExpressionType.NoData:
					return string.Format(c_noData, _fullName);
				case ExpressionType.HasData:
					return string.Format(c_hasData, _fullName);
				case ExpressionType.TextContains:
					return string.Format("Contains({0},{1})", _fullName, formula1);
				case ExpressionType.TextNotContains:
					return string.Format("Contains({0},{1})=false", _fullName, formula1);
				case ExpressionType.TextStartsWith:
					return string.Format("StartsWith({0},{1})", _fullName, formula1);
				case ExpressionType.TextEndsWith:
					return string.Format("EndsWith({0},{1})", _fullName, formula1);
				case ExpressionType.GreaterThan:
					return string.Format("{0}>{1}", _fullName, formula1);
				case ExpressionType.GreaterThanOrEqual:
					return string.Format("{0}>={1}", _fullName, formula1);
				case ExpressionType.LessThan:
					return string.Format("{0}<{1}", _fullName, formula1);
				case ExpressionType.LessThanOrEqual:
					return string.Format("{0}<={1}", _fullName, formula1);
				case ExpressionType.Equal:
					return string.Format("{0}={1}", _fullName, formula1);
				case ExpressionType.NotEqual:
					return string.Format("{0}<>{1}", _fullName, formula1);
				case ExpressionType.InRange:
					// InRange becomes Iif([F]>=a,[F]<=b,false), so a value counts only when
					// a<=F<=b. NotInRange becomes Iif([F]>=a,[F]>b,true): true when F<a or F>b.
					return string.Format("Iif({0}>={1},{0}<={2},false)", _fullName, formula1, formula2);
				case ExpressionType.NotInRange:
					return string.Format("Iif({0}>={1},{0}>{2},true)", _fullName, formula1, formula2);
				default:
					return formula1;
			}
		}

		/// <summary>
		/// Starts from the Formula fallback with formula1 holding the whole text and overwrites the
		/// outputs only when a known shape matches; formula2 stays empty except for the range
		/// forms.
		/// </summary>
		public void ParseExpression(string expression, out ExpressionType condition, out string formula1, out string formula2)
		{
			condition = ExpressionType.Formula;
			formula1 = expression;
			formula2 = "";
			if (string.IsNullOrEmpty(expression))
			{
				return;
			}
			var str = expression;

			if (str[0] == '=')
			{
				return;
			}

			int b = 0;
			// Position of the first bracketed name: 0 means a comparison such as [F]>x, while any
			// later position is tried as IsNull, Contains, StartsWith, EndsWith or Iif.
			int index = str.IndexOf(_fullName);
			if (index < 0)
			{
				return;
			}
			if (index == b)
			{
				b += _fullName.Length;
				if (b >= str.Length)
				{
					return;
				}
				char op;
				op = str[b];
				// Two-character operators are checked before one-character ones: [Price]>=10 moves
				// b from 7 past '>' and '=' to 9, giving GreaterThanOrEqual and 10; [Price]<>5
				// gives NotEqual and 5. An operator with nothing after it yields an empty
				// formula1.
				switch (op)
				{
					case '>':
						b++;
						if (b < str.Length)
						{
							if (str[b] == '=')
							{
								b++;
								condition = ExpressionType.GreaterThanOrEqual;
							}
							else
							{
								condition = ExpressionType.GreaterThan;
							}
							formula1 = b < str.Length ? str.Substring(b) : "";
							return;
						}
						condition = ExpressionType.GreaterThan;
						formula1 = "";
						return;
					case '<':
						b++;
						if (b < str.Length)
						{
							switch (str[b])
							{
								case '=':
									b++;
									condition = ExpressionType.LessThanOrEqual;
									break;
								case '>':
									b++;
									condition = ExpressionType.NotEqual;
									break;
								default:
									condition = ExpressionType.LessThan;
									break;
							}
							formula1 = b < str.Length ? str.Substring(b) : "";
							return;
						}
						condition = ExpressionType.LessThan;
						formula1 = "";
						return;
					case '=':
						condition = ExpressionType.Equal;
						formula1 = ++b < str.Length ? str.Substring(b) : "";
						return;
					default:
						return;
				}
			}
			else
			{

				if (expression == string.Format(c_noData, _fullName))
				{
					condition = ExpressionType.NoData;
					formula1 = "";
					return;
				}
				if (expression == string.Format(c_hasData, _fullName))
				{
					condition = ExpressionType.HasData;
					formula1 = "";
					return;
				}

				var func = c_contains;
				// b is still 0 here, so the field must sit right after the opening parenthesis.
				// For Contains([Name],abc), index is 9, b becomes 9+6+1=16 to skip the name and
				// comma, and formula1 is abc up to the final parenthesis.
				if (expression.StartsWith(func) && index == b + func.Length)
				{
					var l = expression.Length - 1;
					// A closing ')' as the last character means Contains; the negated form ends in
					// ')=false', whose last character is 'e', so it falls to the next test.
					if (expression[l] == ')')
					{
						b = index + _fullName.Length + 1;
						condition = ExpressionType.TextContains;
						formula1 = expression.Substring(b, l - b);
						return;
					}
					else if (expression.EndsWith(c_notContainsEnd))
					{
						b = index + _fullName.Length + 1;
						l = expression.Length - c_notContainsEnd.Length;
						condition = ExpressionType.TextNotContains;
						formula1 = expression.Substring(b, l - b);
						return;
					}
				}
				func = "StartsWith(";
				if (expression.StartsWith(func) && index == b + func.Length)
				{
					var l = expression.Length - 1;
					if (expression[l] == ')')
					{
						b = index + _fullName.Length + 1;
						condition = ExpressionType.TextStartsWith;
						formula1 = expression.Substring(b, l - b);
						return;
					}
				}
				func = "EndsWith(";
				if (expression.StartsWith(func) && index == b + func.Length)
				{
					var l = expression.Length - 1;
					if (expression[l] == ')')
					{
						b = index + _fullName.Length + 1;
						condition = ExpressionType.TextEndsWith;
						formula1 = expression.Substring(b, l - b);
						return;
					}
				}
				func = "Iif(";
				if (expression.StartsWith(func) && index == b + func.Length)
				{
					int e = -1;
					var skip = 1;
					// skip is 2 for InRange so that the comparison's "=" in ">=" and "<=" is
					// skipped along with the operator; NotInRange's first operator is ">=" and its
					// second ">", a single character.
					if (expression.EndsWith(",false)"))
					{
						skip = 2;
						condition = ExpressionType.InRange;
						e = expression.LastIndexOf(",false)");
					}
					else if (expression.EndsWith(",true)"))
					{
						condition = ExpressionType.NotInRange;
						e = expression.LastIndexOf(",true)");
					}
					// e stays -1 when the text ends in neither suffix, leaving Formula.
					if (e > 0)
					{
						// Skips the name and the '>=' both range forms open with. For
						// Iif([P]>=1,[P]<=9,false): index goes from 4 to 9, the second [P] is at
						// 11, formula1 is the one character before its comma, index moves to
						// 11+3+2=16, and formula2 runs to the ',false)' at 17, giving 9.
						index = index + _fullName.Length + 2;
						int c = expression.IndexOf(_fullName, index);
						if (c > 0)
						{
							formula1 = expression.Substring(index, c - index - 1);
							index = c + _fullName.Length + skip;
							formula2 = expression.Substring(index, e - index);
							return;
						}
						else
						{
							// Without a second occurrence of the field the range type set above is
							// reverted, so the result is Formula with the whole text.
							condition = ExpressionType.Formula;
						}
					}
				}
			}
		}

		/// <summary>
		/// Templates shared by building and parsing, so both sides agree on the IsNull and Contains
		/// forms.
		/// </summary>
		private string c_noData = "IsNull({0})";
		private string c_hasData = "IsNull({0})=false";
		private string c_notContainsEnd = ")=false";
		private string c_contains = "Contains(";

	}
}
