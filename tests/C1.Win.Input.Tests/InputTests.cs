using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.GrapeCity.Text;
using C1.Win.Input.GrapeCity.Text.Filters;
using C1.Win.Input.Validation;
using C1.Win.Input.View;
using Xunit;

namespace C1.Win.Input.Tests
{
	public class InputTests
	{
		private static DataTable Prices()
		{
			var table = new DataTable("Prices");
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Price", typeof(decimal));
			table.Columns.Add("Count", typeof(int));
			table.Rows.Add("Tea", 4.5m, 3);
			return table;
		}

		[Fact]
		public void ControlsRefuseWhenTheBetaIsOver()
		{
			Assert.Throws<LicenseException>(() => new C1Label());
			Assert.Throws<LicenseException>(() => new C1NumericEdit());
			Assert.Throws<LicenseException>(() => new C1MaskedTextBox());
		}

		[Fact]
		public void LabelShowsSetAndBoundText()
		{
			var table = Prices();
			using (var form = new Form())
			using (var label = Behind.Label())
			{
				label.Text = "&Name";
				Assert.Equal("&Name", ((IContentView)label.Element).Text);
				form.Controls.Add(label);
				label.DataBindings.Add("Text", table, "Name");
				Assert.Equal("Tea", label.Text);
				table.Rows[0]["Name"] = "Coffee";
				Assert.Equal("Coffee", ((IContentView)label.Element).Text);
			}
		}

		[Fact]
		public void NumericEditParsesSpinsAndChecksTheRange()
		{
			var table = Prices();
			using (var form = new Form())
			using (var edit = Behind.NumericEdit())
			{
				form.Controls.Add(edit);
				edit.DataSource = table;
				edit.DataMember = "Price";
				Assert.Equal(4.5m, edit.Value);

				edit.Increment = 2m;
				edit.SpinUp();
				Assert.Equal(6.5m, edit.Value);
				edit.SpinDown();
				edit.SpinDown();
				Assert.Equal(2.5m, edit.Value);

				edit.PostValidation.Intervals.Add(0m, 10m);
				// Typed text is checked as the user leaves it; a value out of range goes back to the one
				// from before the edit.
				((IInternalTextBox)edit.TextBox).StartEditing(false, true);
				ErrorReason reason = ErrorReason.None;
				edit.ValidationError += (s, e) => reason = e.Reason;
				edit.Text = "12";
				Assert.Equal(ErrorReason.PostValidationError, reason);
				Assert.Equal(2.5m, edit.Value);

				edit.Text = "7.75";
				Assert.Equal(7.75m, edit.Value);
				edit.DataBindings["Value"].WriteValue();
				Assert.Equal(7.75m, table.Rows[0]["Price"]);
			}
		}

		[Fact]
		public void NumericEditTakesOnlyANumberFromTheKeyboard()
		{
			using (var form = new Form())
			using (var edit = Behind.NumericEdit())
			{
				form.Controls.Add(edit);
				edit.Value = 0m;
				var inner = (IInternalTextBox)edit.TextBox;
				inner.StartEditing(true, true);
				edit.TextBox.Text = "";
				Behind.Type(edit.TextBox, "1x2.5.-");
				Assert.Equal("-12.5", edit.TextBox.Text);
				Assert.True(edit.UpdateValueWithCurrentText());
				Assert.Equal(-12.5m, edit.Value);
			}
		}

		[Fact]
		public void MaskAcceptsAndRejectsKeysAndGivesTheValue()
		{
			using (var form = new Form())
			using (var box = Behind.MaskedTextBox())
			{
				form.Controls.Add(box);
				box.MaskInfo.CustomPlaceholders.Add(new CustomPlaceholder('H', "0123456789ABCDEF"));
				box.EditMask = "(000) >L-HH";
				box.Select(0, 0);
				Behind.Type(box.TextBox, "1a23qG9f");
				Assert.Equal("(123) Q-9F", box.Text);
				Assert.Equal("123Q9F", box.MaskInfo.StoredText);

				box.Select(10, 0);
				Behind.Type(box.TextBox, "\b");
				Assert.Equal("(123) Q-9_", box.Text);
				Assert.Throws<ArgumentException>(() => box.MaskInfo.CustomPlaceholders.Add(new CustomPlaceholder('0', "x")));
			}
		}

		[Fact]
		public void TextAndValueStayInStepThroughParseAndValidation()
		{
			var table = Prices();
			using (var form = new Form())
			using (var box = new C1TextBox())
			using (var errors = new ErrorProvider())
			{
				form.Controls.Add(box);
				box.DataType = typeof(int);
				box.DataSource = table;
				box.DataMember = "Count";
				Assert.Equal(3, box.Value);
				box.ErrorInfo.ErrorProvider = errors;
				((IInternalTextBox)box.TextBox).StartEditing(false, true);

				box.PreValidation.Validation = PreValidationType.RegexPattern;
				box.PreValidation.PatternString = @"^\d+$";
				box.Text = "4x";
				Assert.Equal(3, box.Value);
				Assert.NotEqual("", errors.GetError(box));

				box.ErrorInfo.ErrorAction = ErrorAction.SetValueOnError;
				box.ErrorInfo.ValueOnError = 0;
				box.PostValidation.ValuesExcluded.Add(13);
				box.Text = "13";
				Assert.Equal(0, box.Value);

				box.Text = "42";
				Assert.Equal(42, box.Value);
				Assert.Equal("", errors.GetError(box));
			}
		}

		[Fact]
		public void PostValidationChecksValuesThenIntervals()
		{
			using (var box = new C1TextBox())
			{
				box.DataType = typeof(int);
				var post = box.PostValidation;
				var interval = post.Intervals.Add(1, 10);
				interval.IncludeMax = false;
				Assert.True(post.ValidateValuesAndIntervals(1, null));
				Assert.False(post.ValidateValuesAndIntervals(10, null));
				post.Values.Add(10);
				Assert.True(post.ValidateValuesAndIntervals(10, null));
				post.ValuesExcluded.Add(5);
				var info = box.ErrorInfo.Clone();
				Assert.False(post.ValidateValuesAndIntervals(5, info));
				Assert.NotEqual("", info.ErrorMessage);
				post.AllowDbNull = false;
				Assert.False(post.ValidateValuesAndIntervals(DBNull.Value, null));
			}
		}

		[Fact]
		public void PostValidationTakesANewDataTypeItsIntervalsCannotConvertTo()
		{
			using (var box = new C1TextBox())
			{
				box.PostValidation.Intervals.Add("a", "m");
				box.DataType = typeof(int);
				Assert.Equal(typeof(int), box.DataType);
				Assert.Empty(box.PostValidation.Intervals);
			}
		}

		[Fact]
		public void BooleanValueBecomesTheLongDataType()
		{
			using (var box = new C1TextBox())
			{
				box.DataType = typeof(long);
				box.Value = true;
				Assert.Equal(1L, box.Value);
			}
		}

		[Fact]
		public void ThemeStylesReachTheView()
		{
			using (var box = new C1TextBox())
			{
				Assert.True(box.Styles.Default.IsDefault);
				box.Styles.Border = new Thickness(3);
				Assert.Equal(new Thickness(3), box.Element.Style.Border);
				box.Styles.Default.BackColor = Color.Red;
				Assert.False(box.Styles.Default.IsDefault);
				box.Styles.Default.Reset();
				Assert.True(box.Styles.Default.IsDefault);
			}
		}

		[Fact]
		public void JapaneseCharactersConvertAndFilter()
		{
			Assert.Equal('Ａ', CharHelper.ToFullWidth('A'));
			Assert.Equal(new[] { 'ｶ', 'ﾞ' }, CharHelper.ToHalfWidthEx('ガ'));
			bool combined;
			Assert.Equal('ガ', CharHelper.ToFullWidth(out combined, new[] { 'ｶ', 'ﾞ' }));
			Assert.True(combined);
			Assert.Equal('か', CharHelper.ToHiragana('カ'));
			Assert.Equal(4, JpnHelper.GetByteLength("aあb"));

			var filter = new TextCompositeFilter2012 { Format = "Ｋ" };
			int index = 0;
			Assert.Equal("カ", filter.Check("ｶ", ref index));
			index = 0;
			Assert.Equal("ガ", filter.Check("が", ref index));
			filter.AutoConvert = false;
			index = 0;
			Assert.Equal("", filter.Check("a", ref index));
			Assert.Throws<ArgumentException>(() => new CharMaskTextFilter { Format = "Ｔ" });
		}
	}
}
