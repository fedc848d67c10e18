using System;
using System.Data;
using C1.ExpressionEditor.Engine;
using Xunit;

namespace C1.Win.ExpressionEditor.Tests
{
	public class EngineTests
	{
		/// <summary>
		/// Cocoa's price is null for the null tests. Over the rows, Price sums to 4.5 + 7.25 =
		/// 11.75 and Qty to 3 + 2 + 5 = 10.
		/// </summary>
		internal static DataTable Orders()
		{
			var table = new DataTable("Orders");
			table.Columns.Add("Product", typeof(string));
			table.Columns.Add("Price", typeof(decimal));
			table.Columns.Add("Qty", typeof(int));
			table.Rows.Add("Tea", 4.5m, 3);
			table.Rows.Add("Coffee", 7.25m, 2);
			table.Rows.Add("Cocoa", DBNull.Value, 5);
			return table;
		}

		private static ExpressionEngine Engine()
		{
			return new ExpressionEngine { DataSource = Orders() };
		}

		/// <summary>
		/// "7 % 4 - -1" is 3 + 1 = 4. "&amp;" joins 'ab' and 12 into "ab12", whose length is 4.
		/// </summary>
		[Theory]
		[InlineData("1 + 2 * 3", 7)]
		[InlineData("(1 + 2) * 3", 9)]
		[InlineData("7 % 4 - -1", 4)]
		[InlineData("Len('ab' & 12)", 4)]
		public void OperatorsKeepPrecedenceAndIntegers(string expression, int expected)
		{
			Assert.Equal(expected, Engine().Evaluate(expression, null));
		}

		[Fact]
		public void ComparisonsLogicAndFunctionsOverARow()
		{
			var engine = Engine();
			var tea = ((DataTable)engine.DataSource).DefaultView[0];
			// Tea has price 4.5 and Qty 3: 4.5 > 4 is true, and "not" applies to the whole
			// comparison [Qty] <> 3, which is false, so the result is true.
			Assert.Equal(true, engine.Evaluate("[Price] > 4 and not [Qty] <> 3", tea));
			// The untaken 1 / 0 branch must not raise an error.
			Assert.Equal("cheap", engine.Evaluate("Iif([Price] < 5, 'cheap', 1 / 0)", tea));
			// IsNull([Qty]) is false for Tea, so the result holds only if Contains finds 'E' in
			// "Tea" regardless of case.
			Assert.Equal(true, engine.Evaluate("Contains([Product], 'E') = true or IsNull([Qty])", tea));
			Assert.Equal(7.5m, engine.Evaluate("[Price] + 3", tea));
			// Division of two integers gives a decimal, 3.5, not 3.
			Assert.Equal(3.5m, engine.Evaluate("7 / 2", tea));
			var cocoa = ((DataTable)engine.DataSource).Rows[2];
			// A null operand makes the result null instead of throwing.
			Assert.Null(engine.Evaluate("[Price] * [Qty]", cocoa));
			Assert.Equal(true, engine.Evaluate("IsNull([Price])", cocoa));
		}

		[Fact]
		public void AggregatesRunOverAllRowsAndSkipNulls()
		{
			var engine = Engine();
			Assert.Equal(11.75m, engine.Evaluate("Sum([Price])", null));
			Assert.Equal(2, engine.Evaluate("Count([Price])", null));
			Assert.Equal(5, engine.Evaluate("Max([Qty])", null));
			Assert.Equal(10m / 3, engine.Evaluate("Avg([Qty])", null));
		}

		/// <summary>
		/// Position and length mark the span of the error, e.g. "[Nope]" at 10 for 6 characters, or
		/// the end of "[Price] * " at 10 with length 0.
		/// </summary>
		[Theory]
		[InlineData("[Price] * [Nope]", "Unknown field 'Nope'.", 10, 6)]
		[InlineData("Foo([Price])", "Unknown function 'Foo'.", 0, 3)]
		[InlineData("Round([Price]", "')' is missing.", 0, 5)]
		[InlineData("Round([Price])", "'Round' takes 2 argument(s).", 0, 5)]
		[InlineData("[Price] * ", "The expression ends unexpectedly.", 10, 0)]
		[InlineData("'abc", "The string is not closed.", 0, 4)]
		[InlineData("[Price] 3", "Unexpected '3'.", 8, 1)]
		[InlineData("[Price", "']' is missing.", 0, 6)]
		public void ErrorsTellWhereTheyStand(string expression, string message, int position, int length)
		{
			var error = Engine().Check(expression);
			Assert.Equal(message, error.Message);
			Assert.Equal(position, error.Position);
			Assert.Equal(length, error.Length);
			Assert.Equal(message, Assert.Throws<ExpressionException>(() => Engine().Evaluate(expression, null)).Message);
		}

		[Fact]
		public void ReadingAFieldNeedsARowAndAKnownDataMember()
		{
			Assert.Throws<InvalidOperationException>(() => Engine().Evaluate("[Price]", null));
			var set = new DataSet();
			set.Tables.Add(Orders());
			var engine = new ExpressionEngine();
			engine.SetDataSource(set, "Orders");
			// Fields keep the table's column order.
			Assert.Equal(new[] { "Product", "Price", "Qty" }, new[] { engine.Fields[0].Name, engine.Fields[1].Name, engine.Fields[2].Name });
			Assert.Throws<ArgumentException>(() => engine.SetDataSource(set, "Nope"));
		}

		[Fact]
		public void TheLexerNamesEachWord()
		{
			// Brackets, commas and "or" are Operator tokens; the field token "[Price]" starts at
			// 6.
			var tokens = Engine().Tokenize("Round([Price] * 2, 1) <> 'x' or true");
			Assert.Equal(new[] { TokenKind.Function, TokenKind.Operator, TokenKind.Field, TokenKind.Operator, TokenKind.Integer, TokenKind.Operator, TokenKind.Integer, TokenKind.Operator, TokenKind.Operator, TokenKind.String, TokenKind.Operator, TokenKind.Constant },
				Array.ConvertAll(System.Linq.Enumerable.ToArray(tokens), t => t.Kind));
			Assert.Equal(6, tokens[2].Start);
			Assert.Equal("<>", tokens[8].Text);
		}
	}
}
