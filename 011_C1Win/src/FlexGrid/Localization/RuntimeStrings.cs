using System;
using System.Reflection;
using System.Resources;
using System.Globalization;
using C1.Win.Localization;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The strings the grid shows at run time; each is read from the grid's resources under its key
	/// ("Errors.StyleNotDefined", ...) with the text here as fallback.
	/// </summary>
	internal static class RuntimeStrings
	{
		/// <summary>
		/// The grid's own resource set, the one the strings are looked up in.
		/// </summary>
		public static ResourceManager ResourceManager
		{
			get { return C1.Win.FlexGrid.Properties.Resources.ResourceManager; }
		}

		/// <summary>
		/// Read on every call, so a change of the thread's UI culture applies to the next string
		/// read.
		/// </summary>
		public static CultureInfo UICulture
		{
			get { return CultureInfo.CurrentUICulture; }
		}

		/// <summary>
		/// Each getter passes its own MethodBase, which tells StringsManager which string is asked
		/// for; the text given here is the fallback.
		/// </summary>
		private static string Get(MethodBase method, string text)
		{
			return StringsManager.GetString(method, text);
		}

		/// <summary>Texts of the column context menu.</summary>
		public static class ContextMenu
		{
			public static string SortAscending { get { return Get(MethodBase.GetCurrentMethod(), "Sort Ascending"); } }
			public static string SortDescending { get { return Get(MethodBase.GetCurrentMethod(), "Sort Descending"); } }
			public static string HideThisColumn { get { return Get(MethodBase.GetCurrentMethod(), "Hide this column"); } }
			public static string AutoSize { get { return Get(MethodBase.GetCurrentMethod(), "Autosize"); } }
			public static string AutoSizeAllColumns { get { return Get(MethodBase.GetCurrentMethod(), "Autosize all columns"); } }
		}

		/// <summary>Texts of the errors.</summary>
		public static class Errors
		{
			/// <summary>
			/// {0} is the column name that was not found.
			/// </summary>
			public static string CannotFindColFmt { get { return Get(MethodBase.GetCurrentMethod(), "Cannot find column '{0}'."); } }
			public static string CannotPrint { get { return Get(MethodBase.GetCurrentMethod(), "Cannot print the grid"); } }
			public static string ClipSeparatorsMustBeDistinctChars { get { return Get(MethodBase.GetCurrentMethod(), "ClipSeparators must be two distinct characters."); } }
			public static string ColsCountMustBePositive { get { return Get(MethodBase.GetCurrentMethod(), "The number of columns must not be negative."); } }
			public static string EditorCannotBeSet { get { return Get(MethodBase.GetCurrentMethod(), "The editor cannot be set while a cell is not being edited."); } }
			public static string InvalidAggregateEnumValue { get { return Get(MethodBase.GetCurrentMethod(), "Invalid aggregate function."); } }
			public static string InvalidDataRowPos { get { return Get(MethodBase.GetCurrentMethod(), "Data rows of a bound grid cannot be moved."); } }
			public static string InvalidExpressionColumnName { get { return Get(MethodBase.GetCurrentMethod(), "Invalid expression column name."); } }
			public static string InvalidFileFormat { get { return Get(MethodBase.GetCurrentMethod(), "Invalid file format."); } }
			public static string InvalidParamInSubtotalCall { get { return Get(MethodBase.GetCurrentMethod(), "Invalid parameter in Subtotal call."); } }
			public static string PropIsReadOnly { get { return Get(MethodBase.GetCurrentMethod(), "This property cannot be changed while the grid is bound."); } }
			public static string StyleNotDefined { get { return Get(MethodBase.GetCurrentMethod(), "Style is not defined."); } }
			/// <summary>
			/// {0} and {1} are the two compared names, in that order.
			/// </summary>
			public static string ValidationCompare { get { return Get(MethodBase.GetCurrentMethod(), "{0} and {1} do not match."); } }
			/// <summary>
			/// Needs three format arguments: the name, then the low and high bounds.
			/// </summary>
			public static string ValidationRange { get { return Get(MethodBase.GetCurrentMethod(), "{0} must be between {1} and {2}."); } }
			public static string ValidationRequired { get { return Get(MethodBase.GetCurrentMethod(), "{0} is required."); } }
			/// <summary>
			/// The minimum is {2} and the maximum {1}: Format(text, "Name", 10, 2) gives "Name must
			/// be a string with a length between 2 and 10."
			/// </summary>
			public static string ValidationStringLengthBetween { get { return Get(MethodBase.GetCurrentMethod(), "{0} must be a string with a length between {2} and {1}."); } }
			/// <summary>
			/// Only {0} and {1} are used, so two format arguments are enough.
			/// </summary>
			public static string ValidationStringLengthMaximum { get { return Get(MethodBase.GetCurrentMethod(), "{0} must be a string with a maximum length of {1}."); } }
			/// <summary>
			/// Uses {2}, so callers must pass three format arguments, with the maximum in the {1}
			/// slot even though it is not shown; with only two, string.Format throws
			/// FormatException.
			/// </summary>
			public static string ValidationStringLengthMinimum { get { return Get(MethodBase.GetCurrentMethod(), "{0} must be a string with a minimum length of {2}."); } }
		}
	}
}
