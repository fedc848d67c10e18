/*
 * Localization layer for design-time text. Two attribute classes bind description and category
 * lookups to DesignStrings by passing its type to shared base attributes. DesignStrings exposes
 * each caption, description and header as a static property. Each getter asks
 * StringsManager.GetString for the text, passing the getter's own MethodInfo and a default English
 * string. The designers, action lists and collection editor read these properties whenever they
 * need display text.
 */
#region Using directives

using System;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using System.Reflection.Emit;

#endregion  // Using directives

namespace C1.Win.ExpressionEditor.Localization
{
	/// <summary>
	/// AttributeTargets.All lets the attribute be placed on any member. The constructor hands the
	/// base class the DesignStrings type, the key and the default description.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	[Obfuscation(Exclude=true, ApplyToMembers = true)]
	internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
	{
		/// <summary>
		/// The key and the fallback description are passed unchanged; only the resource type is
		/// fixed here.
		/// </summary>
		public C1DescriptionAttribute(string key, string description)
			: base(typeof(DesignStrings), key, description)
		{
		}
	}

	[AttributeUsage(AttributeTargets.All)]
	[Obfuscation(Exclude=true, ApplyToMembers = true)]
	internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
	{
		/// <summary>
		/// This one-argument form supplies no separate key, only the category name.
		/// </summary>
		public C1CategoryAttribute(string categoryName)
			: base(typeof(DesignStrings), categoryName)
		{
		}

		/// <summary>
		/// This form gives the base both a lookup key and the default category name.
		/// </summary>
		public C1CategoryAttribute(string key, string categoryName)
			: base(typeof(DesignStrings), key, categoryName)
		{
		}
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class DesignStrings
	{
		#region ** resource manager and currently used CultureInfo

		/// <summary>
		/// A plain static slot with no default: it stays null until some caller assigns a
		/// ResourceManager.
		/// </summary>
		private static System.Resources.ResourceManager _rm;
		/// <summary>
		/// Holds the culture captured on the first UICulture read.
		/// </summary>
		private static CultureInfo _ci;

		public static System.Resources.ResourceManager ResourceManager
		{
			get
			{
			   return DesignStrings._rm;
			}

			set
			{
				DesignStrings._rm = value;
			}
		}

		public static CultureInfo UICulture
		{
			get
			{
				// The current UI culture is captured once; later changes to the thread's UI
				// culture are not picked up by this property.
				if(_ci == null)
				{
					_ci = CultureInfo.CurrentUICulture;
				}

				return _ci;
			}
		}
		#endregion

		public static string UnderlineErrors
		{
			get
			{
				// Inside a property getter, MethodInfo.GetCurrentMethod() returns the accessor
				// get_UnderlineErrors, so every property passes a distinct method with no name
				// literal to keep in sync.
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Gets or sets a value indicating whether to underline errors.");
			}
		}
		public static string SyntaxHighlighting
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Gets or sets a value indicating whether to highlight syntax.");
			}
		}
		public static string DataSource
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Gets or sets the object used as the data source.");
			}
		}
		public static string DataMember
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Gets or sets the specific list in a DataSource object.");
			}
		}
		public static string ExpressionEditor
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Gets or sets related expression editor control.");
			}
		}
		/// <summary>
		/// Text of the extra button that the categories collection editor adds beside OK and
		/// Cancel.
		/// </summary>
		public static string ResetCategories
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Reset categories");
			}
		}
		public static string ChooseDataSource
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Choose Data Source");
			}
		}
		public static string SetDataMember
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Set Data Member");
			}
		}
		public static string EnableUnderlineErrors
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Enable Underline Errors");
			}
		}
		public static string EnableSyntaxHighlighting
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Enable Syntax Highlighting");
			}
		}
		public static string ChooseExpressionEditor
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Choose C1ExpressionEditor");
			}
		}
		/// <summary>
		/// Used as the title of the categories collection editor form.
		/// </summary>
		public static string ExpressionItemCategoriesCollectionUITypeEditor
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"ExpressionCategories collection editor.");
			}
		}
		/// <summary>
		/// The {0} placeholder is filled by GetAboutVerbCaption in each designer, so a translated
		/// text needs to keep it.
		/// </summary>
		public static string StrAboutVerbCaption
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"About {0}");
			}
		}
		/// <summary>
		/// Serves both as the visible text of a smart-tag header and, in the action lists, next to
		/// the literal category name "Data".
		/// </summary>
		public static string Data
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Data");
			}
		}
		public static string Appearance
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Appearance");
			}
		}
		public static string OK
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"OK");
			}
		}
		public static string Cancel
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Cancel");
			}
		}
		public static string Apply
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(
					MethodInfo.GetCurrentMethod(), // PerfCop(#)
					"Apply");
			}
		}
	}
}
