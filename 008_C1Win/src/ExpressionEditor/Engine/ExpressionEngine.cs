using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using C1.ExpressionEditor.Resources;

namespace C1.ExpressionEditor.Engine
{
	/// <summary>
	/// The expression engine: expressions over the fields of a data source, written as
	/// <c>[Price] * [Qty]</c>, with the operators + - * / % &amp; = &lt;&gt; &lt; &lt;= &gt; &gt;= and or not,
	/// the constants true, false and null, and the functions of <see cref="ItemType"/>'s categories.
	/// Aggregate functions run their argument over every row of the data source.
	/// </summary>
	public class ExpressionEngine : IEngine, IExpressionLexer
	{
		#region ** functions, operators, constants

		/// <summary>A parsed piece of an expression, evaluated over one item of the data.</summary>
		private delegate object Node(object item);

		private class Function
		{
			public ItemType Type;
			public string Description;
			public string[] Arguments;
			public Func<object[], object> Body;
		}

		/// <summary>
		/// Names match in any case, so "SUM(" finds Sum. Add throws on a duplicate name.
		/// </summary>
		private static readonly Dictionary<string, Function> s_functions = new Dictionary<string, Function>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// These are only the items offered for insertion; the lexer and parser also accept "==",
		/// "!=", "&amp;&amp;", "||" and "!".
		/// </summary>
		private static readonly string[] s_operators = { "+", "-", "*", "/", "%", "&", "=", "<>", "<", "<=", ">", ">=", "and", "or", "not", "(", ")" };
		private static readonly string[] s_constants = { "true", "false", "null" };
		/// <summary>
		/// Precedence from lowest to highest; unary operators and primaries bind tighter. "1 + 2 *
		/// 3 = 7 and true" is ((1 + (2 * 3)) = 7) and true, and each level is left-associative: 10
		/// - 4 - 3 = 3.
		/// </summary>
		private static readonly string[][] s_levels =
		{
			new[] { "or", "||" }, new[] { "and", "&&" }, new[] { "=", "==", "<>", "!=", "<", "<=", ">", ">=" }, new[] { "+", "-", "&" }, new[] { "*", "/", "%" }
		};
		private static readonly CultureInfo s_inv = CultureInfo.InvariantCulture;

		static ExpressionEngine()
		{
			// Aggregates get the non-null values of every row (Call filters them). Sum of no rows
			// is null, and Sum of ints stays an int through Arithmetic.
			Add("Sum", ItemType.AggregateFuncs, "Sum of the values over all rows.", a => a.Aggregate((object)null, (s, v) => s == null ? v : Arithmetic("+", s, v)), "value");
			// Avg divides through Arithmetic, which returns decimal for division: values 1 and 2
			// give 1.5.
			Add("Avg", ItemType.AggregateFuncs, "Average of the values over all rows.", a => a.Length == 0 ? null : Arithmetic("/", a.Aggregate((object)null, (s, v) => s == null ? v : Arithmetic("+", s, v)), a.Length), "value");
			// Nulls are removed before the body runs, so this counts non-null values, not rows.
			Add("Count", ItemType.AggregateFuncs, "Number of the rows with a value.", a => a.Length, "value");
			// Min and Max seed with the first value and use Compare, so mixed kinds are ordered as
			// text.
			Add("Min", ItemType.AggregateFuncs, "Smallest value over all rows.", a => a.Length == 0 ? null : a.Aggregate((m, v) => Compare(v, m) < 0 ? v : m), "value");
			Add("Max", ItemType.AggregateFuncs, "Largest value over all rows.", a => a.Length == 0 ? null : a.Aggregate((m, v) => Compare(v, m) > 0 ? v : m), "value");
			Add("Len", ItemType.TextFuncs, "Length of the text.", a => Text(a[0]).Length, "text");
			Add("Upper", ItemType.TextFuncs, "The text in upper case.", a => Text(a[0]).ToUpper(), "text");
			Add("Lower", ItemType.TextFuncs, "The text in lower case.", a => Text(a[0]).ToLower(), "text");
			Add("Trim", ItemType.TextFuncs, "The text without leading and trailing spaces.", a => Text(a[0]).Trim(), "text");
			// The count is clipped to the text: Left("abc", 5) is "abc". Likewise Right("abc", 2)
			// is "bc".
			Add("Left", ItemType.TextFuncs, "The first characters of the text.", a => { var s = Text(a[0]); return s.Substring(0, Math.Min(s.Length, Convert.ToInt32(a[1], s_inv))); }, "text", "length");
			Add("Right", ItemType.TextFuncs, "The last characters of the text.", a => { var s = Text(a[0]); int n = Math.Min(s.Length, Convert.ToInt32(a[1], s_inv)); return s.Substring(s.Length - n); }, "text", "length");
			Add("Contains", ItemType.TextFuncs, "True when the text contains the part.", a => Text(a[0]).IndexOf(Text(a[1]), StringComparison.CurrentCultureIgnoreCase) >= 0, "text", "part");
			Add("StartsWith", ItemType.TextFuncs, "True when the text starts with the part.", a => Text(a[0]).StartsWith(Text(a[1]), StringComparison.CurrentCultureIgnoreCase), "text", "part");
			Add("EndsWith", ItemType.TextFuncs, "True when the text ends with the part.", a => Text(a[0]).EndsWith(Text(a[1]), StringComparison.CurrentCultureIgnoreCase), "text", "part");
			Add("Now", ItemType.DateTimeFuncs, "The current date and time.", a => DateTime.Now);
			Add("Today", ItemType.DateTimeFuncs, "The current date.", a => DateTime.Today);
			Add("Year", ItemType.DateTimeFuncs, "The year of the date.", a => Convert.ToDateTime(a[0], s_inv).Year, "date");
			Add("Month", ItemType.DateTimeFuncs, "The month of the date.", a => Convert.ToDateTime(a[0], s_inv).Month, "date");
			Add("Day", ItemType.DateTimeFuncs, "The day of the month of the date.", a => Convert.ToDateTime(a[0], s_inv).Day, "date");
			Add("AddDays", ItemType.DateTimeFuncs, "The date moved by a number of days.", a => Convert.ToDateTime(a[0], s_inv).AddDays(Convert.ToDouble(a[1], s_inv)), "date", "days");
			// Iif has no body; Call builds it so only the chosen branch is evaluated.
			Add("Iif", ItemType.LogicalFuncs, "The second argument when the condition is true, else the third.", null, "condition", "trueValue", "falseValue");
			Add("IsNull", ItemType.LogicalFuncs, "True when the value is null.", a => a[0] == null, "value");
			Add("Abs", ItemType.MathFuncs, "The absolute value.", a => Math.Abs(Convert.ToDecimal(a[0], s_inv)), "number");
			// AwayFromZero makes Round(2.5, 0) give 3 rather than 2.
			Add("Round", ItemType.MathFuncs, "The number rounded to a number of decimals.", a => Math.Round(Convert.ToDecimal(a[0], s_inv), Convert.ToInt32(a[1], s_inv), MidpointRounding.AwayFromZero), "number", "decimals");
			Add("Floor", ItemType.MathFuncs, "The largest integer not above the number.", a => Math.Floor(Convert.ToDecimal(a[0], s_inv)), "number");
			Add("Ceiling", ItemType.MathFuncs, "The smallest integer not below the number.", a => Math.Ceiling(Convert.ToDecimal(a[0], s_inv)), "number");
			Add("Sqrt", ItemType.MathFuncs, "The square root.", a => Math.Sqrt(Convert.ToDouble(a[0], s_inv)), "number");
			Add("ToString", ItemType.ConvertFuncs, "The value as text.", a => Text(a[0]), "value");
			Add("ToInt", ItemType.ConvertFuncs, "The value as an integer.", a => Convert.ToInt32(a[0], s_inv), "value");
			Add("ToDouble", ItemType.ConvertFuncs, "The value as a floating-point number.", a => Convert.ToDouble(a[0], s_inv), "value");
		}

		private static void Add(string name, ItemType type, string description, Func<object[], object> body, params string[] arguments)
		{
			s_functions.Add(name, new Function { Type = type, Description = description, Arguments = arguments, Body = body });
		}

		#endregion

		#region ** data source

		private object _dataSource;
		private string _dataMember = string.Empty;
		private PropertyDescriptorCollection _fields = PropertyDescriptorCollection.Empty;

		/// <summary>
		/// Gets or sets the data source whose fields expressions use.
		/// </summary>
		public object DataSource
		{
			get { return _dataSource; }
			set { SetDataSource(value, _dataMember); }
		}

		/// <summary>
		/// Gets or sets the list of the data source whose fields expressions use.
		/// </summary>
		public string DataMember
		{
			get { return _dataMember; }
			set { SetDataSource(_dataSource, value); }
		}

		/// <summary>
		/// Sets the data source and member; the fields are read from the items of the list they
		/// name (a data member that the source lacks throws).
		/// </summary>
		public void SetDataSource(object dataSource, string dataMember)
		{
			object list = dataSource == null ? null : ListBindingHelper.GetList(dataSource, dataMember ?? string.Empty);
			_fields = list == null ? PropertyDescriptorCollection.Empty : ListBindingHelper.GetListItemProperties(list);
			// The fields are read before the source is stored, so a data member that throws leaves
			// the previous source and fields in place.
			_dataSource = dataSource;
			_dataMember = dataMember ?? string.Empty;
		}

		/// <summary>
		/// Gets the fields of the data source.
		/// </summary>
		public PropertyDescriptorCollection Fields
		{
			get { return _fields; }
		}

		/// <summary>
		/// Reads a field of one item of the data (a row view, a data row or any object).
		/// </summary>
		internal object GetFieldValue(object item, string name)
		{
			if (item == null)
				throw new InvalidOperationException(string.Format(EngineStrings.NoItem, name));
			object value;
			var row = item as DataRow;
			// A DataRow is read by column name; any other item goes through property descriptors.
			if (row != null)
				value = row[name];
			else
			{
				var pd = _fields.Find(name, true);
				// The cached descriptor is used only when it belongs to the item's type; otherwise
				// the item's own properties are searched.
				if (pd == null || !pd.ComponentType.IsInstanceOfType(item))
					pd = TypeDescriptor.GetProperties(item).Find(name, true);
				if (pd == null)
					throw new ArgumentException(string.Format(EngineStrings.UnknownField, name));
				value = pd.GetValue(item);
			}
			// DBNull becomes null so the null rules of Arithmetic, Compare and ToBool apply.
			return value is DBNull ? null : value;
		}

		#endregion

		#region ** IEngine

		/// <summary>
		/// Gets the fields of the data source, the constants, the operators and the functions.
		/// </summary>
		public virtual IEnumerable<ExpressionItem> Items
		{
			get
			{
				// The sequence is lazy and re-reads the current fields on each enumeration. A
				// field's description is its type name, such as "Decimal".
				foreach (PropertyDescriptor pd in _fields)
					yield return new ExpressionItem(pd.Name, pd.Name, pd.PropertyType.Name, ItemType.Field);
				foreach (var c in s_constants)
					yield return new ExpressionItem(c, c, c, ItemType.Constant);
				foreach (var o in s_operators)
					yield return new ExpressionItem(o, o, o, ItemType.Operator);
				foreach (var f in s_functions)
					yield return new ExpressionItem(f.Key, f.Key + "()", f.Value.Description, f.Value.Type, f.Value.Arguments);
			}
		}

		/// <summary>
		/// Gets the first error of an expression, or null when it is valid.
		/// </summary>
		public virtual ErrorInfo Check(string expression)
		{
			try
			{
				Parse(expression);
				return null;
			}
			catch (ExpressionException ex)
			{
				return ex.Error;
			}
		}

		/// <summary>
		/// Evaluates an expression for one item of the data; a wrong expression throws an
		/// <see cref="ExpressionException"/> that holds its error.
		/// </summary>
		public virtual object Evaluate(string expression, object itemContext)
		{
			// The expression is parsed again on every call.
			return Parse(expression)(itemContext);
		}

		#endregion

		#region ** lexer

		/// <summary>
		/// Splits an expression into its tokens.
		/// </summary>
		public virtual IList<Token> Tokenize(string expression)
		{
			var tokens = new List<Token>();
			string s = expression ?? string.Empty;
			int i = 0;
			while (i < s.Length)
			{
				char ch = s[i];
				int start = i;
				TokenKind kind;
				if (char.IsWhiteSpace(ch))
				{
					i++;
					continue;
				}
				if (ch == '[')
				{
					// An unclosed bracket runs to the end of the text; Primary reports it as a
					// missing bracket.
					int end = s.IndexOf(']', i);
					i = end < 0 ? s.Length : end + 1;
					kind = TokenKind.Field;
				}
				else if (ch == '"' || ch == '\'')
				{
					i++;
					// A doubled quote is an escaped quote: ++i steps over the second one (the ">
					// 0" is always true). In "a""b" the lexer makes one token. An unterminated
					// string runs to the end.
					while (i < s.Length && (s[i] != ch || (i + 1 < s.Length && s[i + 1] == ch && ++i > 0)))
						i++;
					i = Math.Min(i + 1, s.Length);
					kind = TokenKind.String;
				}
				else if (char.IsDigit(ch) || (ch == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
				{
					// Digits and dots are taken together, so "1.2.3" is one token that
					// decimal.TryParse rejects later. A number with a dot is still of kind
					// Integer.
					while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.'))
						i++;
					kind = TokenKind.Integer;
				}
				else if (char.IsLetter(ch) || ch == '_')
				{
					while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_'))
						i++;
					string word = s.Substring(start, i - start);
					int next = i;
					while (next < s.Length && char.IsWhiteSpace(s[next]))
						next++;
					// Constants win over operator words, which win over functions. Any other word
					// followed by "(" (spaces allowed) is a function, so "Foo (1)" reaches Call
					// and is reported as unknown there.
					if (s_constants.Contains(word, StringComparer.OrdinalIgnoreCase))
						kind = TokenKind.Constant;
					else if (s_levels.Any(l => l.Contains(word, StringComparer.OrdinalIgnoreCase)) || string.Equals(word, "not", StringComparison.OrdinalIgnoreCase))
						kind = TokenKind.Operator;
					else if (s_functions.ContainsKey(word) || (next < s.Length && s[next] == '('))
						kind = TokenKind.Function;
					else
						kind = TokenKind.Unknown;
				}
				else
				{
					// Two-character operators are matched first so "<=" isn't split into "<" and
					// "=".
					string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
					if (two != null && new[] { "<=", ">=", "<>", "==", "!=", "&&", "||" }.Contains(two))
						i += 2;
					else
						i++;
					// Characters outside this set, such as '?', become Unknown tokens that the
					// parser reports.
					kind = "+-*/%&=<>!(),".IndexOf(ch) >= 0 ? TokenKind.Operator : TokenKind.Unknown;
				}
				tokens.Add(new Token(kind, start, s.Substring(start, i - start)));
			}
			return tokens;
		}

		#endregion

		#region ** parser

		private Node Parse(string expression)
		{
			var parser = new Parser(this, expression ?? string.Empty);
			return parser.ParseAll();
		}

		/// <summary>
		/// A recursive-descent parser over the tokens; each rule returns the node that evaluates it.
		/// </summary>
		private class Parser
		{
			private readonly ExpressionEngine _engine;
			private readonly IList<Token> _tokens;
			private readonly string _text;
			private int _index;

			public Parser(ExpressionEngine engine, string text)
			{
				_engine = engine;
				_text = text;
				_tokens = engine.Tokenize(text);
			}

			private Token Peek
			{
				get { return _index < _tokens.Count ? _tokens[_index] : null; }
			}

			private bool IsOperator(params string[] ops)
			{
				var t = Peek;
				return t != null && t.Kind == TokenKind.Operator && ops.Contains(t.Text, StringComparer.OrdinalIgnoreCase);
			}

			private ExpressionException Error(string message, Token t)
			{
				if (t == null)
					return new ExpressionException(new ErrorInfo(EngineStrings.UnexpectedEnd, _text.Length, 0));
				return new ExpressionException(new ErrorInfo(message, t.Start, t.Length));
			}

			public Node ParseAll()
			{
				if (_tokens.Count == 0)
					throw new ExpressionException(new ErrorInfo(EngineStrings.EmptyExpression, 0, 0));
				var node = Binary(0);
				if (Peek != null)
					throw Error(string.Format(EngineStrings.Unexpected, Peek.Text), Peek);
				return node;
			}

			private Node Binary(int level)
			{
				if (level == s_levels.Length)
					return Unary();
				var left = Binary(level + 1);
				while (IsOperator(s_levels[level]))
				{
					// Lower-cased so "AND" and "Or" match the cases below.
					string op = _tokens[_index++].Text.ToLowerInvariant();
					// Copy of left: the lambda must capture the current left-hand node, not the
					// variable this loop reassigns.
					var l = left;
					var r = Binary(level + 1);
					switch (op)
					{
						case "or":
						case "||":
							// Short-circuits: the right side isn't evaluated when the left is
							// true; null counts as false.
							left = item => ToBool(l(item)) || ToBool(r(item));
							break;
						case "and":
						case "&&":
							left = item => ToBool(l(item)) && ToBool(r(item));
							break;
						case "=":
						case "==":
						case "<>":
						case "!=":
						case "<":
						case "<=":
						case ">":
						case ">=":
							left = item => CompareResult(op, Compare(l(item), r(item)));
							break;
						default:
							left = item => Arithmetic(op, l(item), r(item));
							break;
					}
				}
				return left;
			}

			private Node Unary()
			{
				if (IsOperator("-"))
				{
					_index++;
					var n = Unary();
					// Negation is 0 - n, so -null is null and -5 stays an int.
					return item => Arithmetic("-", 0, n(item));
				}
				if (IsOperator("not", "!"))
				{
					_index++;
					var n = Unary();
					return item => !ToBool(n(item));
				}
				return Primary();
			}

			private Node Primary()
			{
				var t = Peek;
				if (t == null)
					throw Error(null, null);
				_index++;
				switch (t.Kind)
				{
					case TokenKind.Integer:
						decimal d;
						if (!decimal.TryParse(t.Text, NumberStyles.Number, s_inv, out d))
							throw Error(string.Format(EngineStrings.Unexpected, t.Text), t);
						// No dot and within int range gives an int: "5" is int, "3000000000" and
						// "2.0" are decimal.
						object number = t.Text.IndexOf('.') < 0 && d <= int.MaxValue ? (object)(int)d : d;
						return item => number;
					case TokenKind.String:
						char q = t.Text[0];
						if (t.Length < 2 || t.Text[t.Length - 1] != q)
							throw Error(EngineStrings.MissingQuote, t);
						// Strips the quotes and undoubles inner ones: 'it''s' becomes it's.
						string str = t.Text.Substring(1, t.Length - 2).Replace(new string(q, 2), q.ToString());
						return item => str;
					case TokenKind.Constant:
						// bool.Parse accepts any case, so "TRUE" works.
						object constant = string.Equals(t.Text, "null", StringComparison.OrdinalIgnoreCase) ? null : (object)bool.Parse(t.Text);
						return item => constant;
					case TokenKind.Field:
						if (t.Text[t.Length - 1] != ']')
							throw Error(EngineStrings.MissingBracket, t);
						string name = t.Text.Substring(1, t.Length - 2);
						// Names are checked only when a data source is set; without one any name
						// parses and fails when evaluated.
						if (_engine._dataSource != null && _engine._fields.Find(name, true) == null)
							throw Error(string.Format(EngineStrings.UnknownField, name), t);
						return item => _engine.GetFieldValue(item, name);
					case TokenKind.Function:
						return Call(t);
					case TokenKind.Operator:
						if (t.Text == "(")
						{
							var inner = Binary(0);
							// When the text ends before ")", the error points at the opening
							// token.
							Expect(")", t);
							return inner;
						}
						break;
				}
				throw Error(string.Format(EngineStrings.Unexpected, t.Text), t);
			}

			private void Expect(string op, Token opening)
			{
				if (!IsOperator(op))
					throw Error(EngineStrings.MissingParenthesis, Peek ?? opening);
				_index++;
			}

			private Node Call(Token t)
			{
				Function f;
				if (!s_functions.TryGetValue(t.Text, out f))
					throw Error(string.Format(EngineStrings.UnknownFunction, t.Text), t);
				// A function name without "(" is reported as a wrong argument count.
				if (!IsOperator("("))
					throw Error(string.Format(EngineStrings.ArgumentCount, t.Text, f.Arguments.Length), t);
				_index++;
				var args = new List<Node>();
				if (!IsOperator(")"))
				{
					args.Add(Binary(0));
					while (IsOperator(","))
					{
						_index++;
						args.Add(Binary(0));
					}
				}
				Expect(")", t);
				if (args.Count != f.Arguments.Length)
					throw Error(string.Format(EngineStrings.ArgumentCount, t.Text, f.Arguments.Length), t);
				if (f.Body == null)
					return item => ToBool(args[0](item)) ? args[1](item) : args[2](item);
				if (f.Type == ItemType.AggregateFuncs)
					return item => f.Body(_engine.Rows(t.Text).Select(row => args[0](row)).Where(v => v != null).ToArray());
				return item => f.Body(args.Select(a => a(item)).ToArray());
			}
		}

		/// <summary>
		/// Gets the items (rows) of the data source's list.
		/// </summary>
		private IEnumerable<object> Rows(string function)
		{
			// The list is fetched on each evaluation, so aggregates see the current rows.
			var list = _dataSource == null ? null : ListBindingHelper.GetList(_dataSource, _dataMember) as IEnumerable;
			if (list == null)
				throw new InvalidOperationException(string.Format(EngineStrings.NoList, function));
			return list.Cast<object>();
		}

		#endregion

		#region ** values

		private static string Text(object value)
		{
			// Text uses the current culture, while numbers convert with the invariant one.
			return Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
		}

		private static bool ToBool(object value)
		{
			// Null is false; other values go through Convert, so the string "true" is true.
			return value != null && Convert.ToBoolean(value, s_inv);
		}

		private static bool IsNumber(object value)
		{
			return value is int || value is long || value is short || value is byte || value is decimal || value is double || value is float;
		}

		/// <summary>
		/// + - * / % over numbers (decimal, or double when one is floating), + and &amp; join text;
		/// null on either side gives null.
		/// </summary>
		private static object Arithmetic(string op, object a, object b)
		{
			if (a == null || b == null)
				return null;
			// & always joins text; + joins when either side is a string: "a" + 1 is "a1".
			if (op == "&" || (op == "+" && (a is string || b is string)))
				return Text(a) + Text(b);
			// Any double or float side switches to double arithmetic, where dividing by zero gives
			// infinity instead of the decimal exception.
			if (a is double || b is double || a is float || b is float)
			{
				double x = Convert.ToDouble(a, s_inv), y = Convert.ToDouble(b, s_inv);
				switch (op)
				{
					case "+": return x + y;
					case "-": return x - y;
					case "*": return x * y;
					case "/": return x / y;
					default: return x % y;
				}
			}
			decimal m = Convert.ToDecimal(a, s_inv), n = Convert.ToDecimal(b, s_inv);
			decimal r;
			switch (op)
			{
				case "+": r = m + n; break;
				case "-": r = m - n; break;
				case "*": r = m * n; break;
				// Division always returns decimal: 7 / 2 is 3.5.
				case "/": return m / n;
				default: r = m % n; break;
			}
			// integers stay integers, except through division
			if (!(a is decimal) && !(b is decimal) && r >= int.MinValue && r <= int.MaxValue)
				return (int)r;
			return r;
		}

		/// <summary>
		/// Compares numbers by value, dates, and other values as text ignoring case; null is
		/// smaller than any value.
		/// </summary>
		private static int Compare(object a, object b)
		{
			if (a == null || b == null)
				return a == null ? (b == null ? 0 : -1) : 1;
			if (IsNumber(a) && IsNumber(b))
				return (a is double || b is double || a is float || b is float)
					? Convert.ToDouble(a, s_inv).CompareTo(Convert.ToDouble(b, s_inv))
					: Convert.ToDecimal(a, s_inv).CompareTo(Convert.ToDecimal(b, s_inv));
			if (a is DateTime && b is DateTime)
				return ((DateTime)a).CompareTo((DateTime)b);
			// Mixed kinds compare as text: 10 against "9" compares "10" with "9" and comes out
			// smaller.
			return string.Compare(Text(a), Text(b), StringComparison.CurrentCultureIgnoreCase);
		}

		private static bool CompareResult(string op, int c)
		{
			switch (op)
			{
				case "<": return c < 0;
				case "<=": return c <= 0;
				case ">": return c > 0;
				case ">=": return c >= 0;
				case "<>":
				case "!=": return c != 0;
				default: return c == 0;
			}
		}

		#endregion
	}
}
