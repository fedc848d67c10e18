using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using C1.Win.CoditionalFormatting;
using C1.Win.RulesManager.Model;
using C1.Win.RulesManager.Model.Engine;
using C1.Win.RulesManager.Styles;
using Xunit;

namespace C1.Win.RulesManager.Tests
{
	/// <summary>A view over the rows of a table, as a grid shows them (row 0 is the header).</summary>
	internal class TableView : IFormattableView
	{
		public readonly DataTable Table = new DataTable();
		public int Updates;
		public event EventHandler<ItemFormattingEventArgs> ItemFormatting;
		public event ListChangedEventHandler DataChanged;

		public TableView()
		{
			Table.Columns.Add("Name", typeof(string));
			Table.Columns.Add("Price", typeof(decimal));
			Table.Rows.Add("Tea", 4m);
			Table.Rows.Add("Coffee", 12m);
			Table.Rows.Add("Cake", DBNull.Value);
			Table.Rows.Add("Wine", 30m);
		}

		public object GetValue(int item, string field) { return item == 0 ? null : Table.Rows[item - 1][field]; }
		public IEnumerable<string> GetFieldNames() { return Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName); }
		public void UpdateView() { Updates++; }
		public void RaiseDataChanged() { DataChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, -1)); }
		public int GetItemCount() { return Table.Rows.Count + 1; }

		public IItemStyle Format(int item, string field)
		{
			var e = new ItemFormattingEventArgs(item, field);
			ItemFormatting?.Invoke(this, e);
			return e.Style;
		}
	}

	/// <summary>
	/// The grid behind its licence check: a subclass of the grid's base that runs the grid's own
	/// initialization by reflection, without the check C1FlexGrid's constructor makes.
	/// </summary>
	internal class RulesGrid : C1.Win.FlexGrid.C1FlexGridBase
	{
		public RulesGrid()
		{
			typeof(C1.Win.FlexGrid.C1FlexGridBase).GetMethod("Initialize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
			EndInit();
		}

		public Bitmap Render()
		{
			var bmp = new Bitmap(Width, Height);
			using (var g = Graphics.FromImage(bmp))
				OnPaint(new System.Windows.Forms.PaintEventArgs(g, ClientRectangle));
			return bmp;
		}
	}

	public class ExpressionParserTests
	{
		[Theory]
		[InlineData(ExpressionType.GreaterThan, "10", "", "[Price]>10")]
		[InlineData(ExpressionType.GreaterThanOrEqual, "10", "", "[Price]>=10")]
		[InlineData(ExpressionType.LessThan, "10", "", "[Price]<10")]
		[InlineData(ExpressionType.LessThanOrEqual, "10", "", "[Price]<=10")]
		[InlineData(ExpressionType.Equal, "10", "", "[Price]=10")]
		[InlineData(ExpressionType.NotEqual, "10", "", "[Price]<>10")]
		[InlineData(ExpressionType.InRange, "5", "20", "Iif([Price]>=5,[Price]<=20,false)")]
		[InlineData(ExpressionType.NotInRange, "5", "20", "Iif([Price]>=5,[Price]>20,true)")]
		[InlineData(ExpressionType.TextContains, "\"a\"", "", "Contains([Price],\"a\")")]
		[InlineData(ExpressionType.TextNotContains, "\"a\"", "", "Contains([Price],\"a\")=false")]
		[InlineData(ExpressionType.TextStartsWith, "\"a\"", "", "StartsWith([Price],\"a\")")]
		[InlineData(ExpressionType.TextEndsWith, "\"a\"", "", "EndsWith([Price],\"a\")")]
		[InlineData(ExpressionType.NoData, "", "", "IsNull([Price])")]
		[InlineData(ExpressionType.HasData, "", "", "IsNull([Price])=false")]
		public void ConditionsBecomeTextAndBack(object type, string f1, string f2, string text)
		{
			var parser = new ExpressionParser { CurrentFieldName = "Price" };
			Assert.Equal(text, parser.CreateExpression((ExpressionType)type, f1, f2));
			ExpressionType parsed;
			string p1, p2;
			parser.ParseExpression(text, out parsed, out p1, out p2);
			Assert.Equal((ExpressionType)type, parsed);
			Assert.Equal(f1, p1);
			Assert.Equal(f2, p2);
		}

		[Fact]
		public void OtherTextStaysAFormula()
		{
			var parser = new ExpressionParser { CurrentFieldName = "Price" };
			ExpressionType parsed;
			string p1, p2;
			foreach (var text in new[] { "=[Price]>1", "[Qty]>1", "Iif([Price]>=5,[Qty]<=20,false)", "Len([Price])" })
			{
				parser.ParseExpression(text, out parsed, out p1, out p2);
				Assert.Equal(ExpressionType.Formula, parsed);
			}
		}

		[Theory]
		[InlineData(ExpressionType.InRange, 4, false)]
		[InlineData(ExpressionType.InRange, 12, true)]
		[InlineData(ExpressionType.NotInRange, 4, true)]
		[InlineData(ExpressionType.NotInRange, 12, false)]
		[InlineData(ExpressionType.NotInRange, 30, true)]
		public void RangeConditionsHoldForTheRightValues(object type, int price, bool expected)
		{
			var view = new TableView();
			var model = new RulesModel { View = view };
			var text = new ExpressionParser { CurrentFieldName = "Price" }.CreateExpression((ExpressionType)type, "5", "20");
			int item = view.Table.Rows.Cast<DataRow>().ToList().FindIndex(r => !(r[1] is DBNull) && (decimal)r[1] == price) + 1;
			Assert.Equal(expected, model.Expressions.Engine.Evaluate(text, item));
		}
	}

	public class RulesModelTests
	{
		private static Rule NewRule(string expression, string range, Color back)
		{
			var rule = new Rule { Expression = expression, Style = new ItemStyle { BackColor = back } };
			Assert.True(rule.AppliesTo.SetRange(range));
			return rule;
		}

		[Fact]
		public void ItemsInRangeMeetingTheConditionGetTheStyle()
		{
			var view = new TableView();
			var model = new RulesModel { View = view };
			var high = NewRule("[Price]>10", "1:3;[Name]", Color.Red);
			model.Rules.Add(high);
			Assert.Same(high.Style, view.Format(2, "Price"));
			Assert.Null(view.Format(1, "Price"));   // condition false
			Assert.Null(view.Format(4, "Price"));   // out of range
			Assert.Same(high.Style, view.Format(4, "Name"));
			Assert.Null(view.Format(3, "Price"));   // null value
			Assert.True(view.Updates > 1);

			// the first rule in priority wins
			var any = NewRule("", "2:2", Color.Blue);
			model.Rules.Add(any);
			Assert.Same(high.Style, view.Format(2, "Price"));
			model.Rules.IncreasePriority(any);
			Assert.Same(any.Style, view.Format(2, "Price"));
			model.View = null;
			Assert.Null(view.Format(2, "Price"));
		}

		[Fact]
		public void GridCellsInRangeGetTheRuleStyle()
		{
			using (var grid = new RulesGrid { Size = new Size(300, 200) })
			{
				grid.Rows.Count = 4;
				grid.Cols.Count = 3;
				grid.Cols[1].Name = "Name";
				grid.Cols[2].Name = "Price";
				grid.Cols[2].DataType = typeof(decimal);
				for (int r = 1; r < 4; r++)
				{
					grid[r, 1] = "item" + r;
					grid[r, 2] = r * 10m;
				}
				var model = new RulesModel { View = grid };
				model.Rules.Add(NewRule("[Price]>15", "[Price]", Color.Red));
				using (var bmp = grid.Render())
				{
					Func<int, int, Color> at = (r, c) => { var rc = grid.GetCellRect(r, c); return bmp.GetPixel(rc.X + 2, rc.Y + 2); };
					Assert.Equal(Color.Red.ToArgb(), at(2, 2).ToArgb());
					Assert.Equal(Color.Red.ToArgb(), at(3, 2).ToArgb());
					Assert.NotEqual(Color.Red.ToArgb(), at(1, 2).ToArgb());
					Assert.NotEqual(Color.Red.ToArgb(), at(2, 1).ToArgb());
				}
			}
		}

		[Fact]
		public void GradientColorsFollowTheValueInTheRange()
		{
			var view = new TableView();
			var model = new RulesModel { View = view };
			var scale = NewRule(null, "[Price]", Color.Empty);
			scale.Style.Gradient = new GradientSettings { MinColor = Color.FromArgb(0, 0, 0), MaxColor = Color.FromArgb(0, 0, 26) };
			model.Rules.Add(scale);
			Assert.Equal(0, view.Format(1, "Price").BackColor.B);
			Assert.Equal(8, view.Format(2, "Price").BackColor.B);
			Assert.Equal(26, view.Format(4, "Price").BackColor.B);
			view.Table.Rows[3][1] = 17m;
			Assert.Equal(13, view.Format(4, "Price").BackColor.B);   // bounds are kept until the data changes
			view.RaiseDataChanged();
			Assert.Equal(26, view.Format(4, "Price").BackColor.B);
		}

		[Fact]
		public void PriorityMovesRaiseOneItemMoved()
		{
			var rules = new RuleCollection();
			Rule a = new Rule(), b = new Rule(), c = new Rule();
			rules.AddRange(new[] { a, b, c });
			var events = new List<ListChangedEventArgs>();
			rules.ListChanged += (s, e) => events.Add(e);
			rules.IncreasePriority(c);
			Assert.Equal(new IRule[] { a, c, b }, rules);
			Assert.Single(events);
			Assert.Equal(ListChangedType.ItemMoved, events[0].ListChangedType);
			Assert.Equal(1, events[0].NewIndex);
			Assert.Equal(2, events[0].OldIndex);
			rules.IncreasePriority(a);
			rules.DecreasePriority(b);
			Assert.Single(events);
			rules.DecreasePriority(a);
			Assert.Equal(new IRule[] { c, a, b }, rules);
			a.Name = "changed";
			Assert.Equal(ListChangedType.ItemChanged, events.Last().ListChangedType);
		}

		[Fact]
		public void RangesParseFromText()
		{
			var ranges = new ItemRangeCollection();
			Assert.True(ranges.SetRange("1:3;[A];[B],[C]:2:4;"));
			Assert.IsType<ItemRange>(ranges[0]);
			Assert.Equal(new[] { "A" }, ((FieldRange)ranges[1]).Fields);
			var custom = Assert.IsType<CustomItemRange>(ranges[2]);
			Assert.Equal(new[] { "B", "C" }, custom.Fields);
			Assert.True(custom.Contains(4, "C") && !custom.Contains(5, "C") && !custom.Contains(3, "A"));
			Assert.Equal("1:3;[A];[B],[C]:2:4", ranges.ToString());
			var copy = (ItemRangeCollection)ranges.Clone();
			Assert.NotSame(ranges[2], copy[2]);
			Assert.Equal(ranges.ToString(), copy.ToString());

			foreach (var bad in new[] { "3:1", "a:b", "[]", "[A]:x:1", "[A]]:1:2" })
				Assert.False(ranges.SetRange(bad), bad);
			Assert.Equal(3, ranges.Count);
			Assert.True(ranges.SetRange(null));
			Assert.Empty(ranges);
		}

		[Fact]
		public void TheControlRefusesAfterTheBeta()
		{
			Assert.Throws<LicenseException>(() => new C1RulesManager());
		}
	}

	public class ThemeTests
	{
		[Fact]
		public void DefaultThemeGivesTheStyleTreeAndResets()
		{
			var provider = new RulesThemeProvider();
			var def = (RulesManagerStyles)provider.DefaultTheme;
			Assert.Equal(new C1.Framework.Thickness(4), def.Common.Padding);
			Assert.Equal(SystemColors.ControlLight, def.Rules.Hot.BackColor);
			Assert.Equal(new C1.Framework.Thickness(20, 4, 4, 4), def.DropDowns.List.Items.Padding);

			var current = (RulesManagerStyles)provider.CurrentTheme;
			Assert.NotSame(def, current);
			Assert.True(current.IsDefault);
			int changes = 0;
			provider.ThemeChanged += (s, e) => changes++;
			current.Rules.Pressed.BackColor = Color.Red;
			current.Rules.Padding = 7;
			Assert.True(changes > 0);
			Assert.True(current.ShouldSerializeRules());
			Assert.True(current.Rules.ShouldSerializePadding());
			Assert.Equal(SystemColors.ControlLight, def.Rules.Pressed.BackColor);
			current.ResetRules();
			Assert.Equal(new C1.Framework.Thickness(4), current.Rules.Padding);
			Assert.False(current.ShouldSerializeRules());

			var dst = new C1.Framework.Style();
			Assert.True(current.Rules.ApplyToStyle(dst));
			Assert.Equal(Util.HighDpi.Scale(new C1.Framework.Thickness(4)), dst.Padding);
			Assert.False(current.Rules.ApplyToStyle(null));

			var textBoxes = current.TextBoxes.Clone();
			Assert.IsType<TextBoxStyle>(textBoxes);
		}
	}
}
