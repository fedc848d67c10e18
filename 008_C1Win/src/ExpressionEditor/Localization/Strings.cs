/*
 * Holds runtime message text for the expression editor, grouped under the nested Errors class.
 * Each getter passes its own MethodInfo and an English default to StringsManager.GetString.
 * ResourceManager and a lazily captured UICulture are kept as static state.
 */
using System.Reflection;
using System.Globalization;
using System.Reflection.Emit;

namespace C1.Win.ExpressionEditor.Localization
{
	[Obfuscation(Exclude=true, ApplyToMembers = true)]
	public static class Strings
	{
		#region ** resource manager and currently used CultureInfo

		private static System.Resources.ResourceManager _rm;
		private static CultureInfo _ci;

		public static System.Resources.ResourceManager ResourceManager
		{
			get
			{
			   return Strings._rm;
			}

			set
			{
				Strings._rm = value;
			}
		}

		public static CultureInfo UICulture
		{
			get
			{
				if( _ci == null)
				{
					_ci = CultureInfo.CurrentUICulture;
				}

				return _ci;
			}
		}
		#endregion

		/// <summary>
		/// Nested static class, so callers write Strings.Errors.Name.
		/// </summary>
		public static class Errors
		{
			public static string DataMemberNotExist
			{
				get
				{
					return C1.Win.Localization.StringsManager.GetString(
						MethodInfo.GetCurrentMethod(), // PerfCop(#)
						"The specified dataMember does not exist within the data source.");
				}
			}
			public static string CantSetDataSource
			{
				get
				{
					return C1.Win.Localization.StringsManager.GetString(
						MethodInfo.GetCurrentMethod(), // PerfCop(#)
						"Can not set data source to the engine.");
				}
			}
			/// <summary>
			/// Carries a {0} placeholder for a column name, so callers must format it, for example
			/// with string.Format.
			/// </summary>
			public static string EditorNotFound
			{
				get
				{
					return C1.Win.Localization.StringsManager.GetString(
						MethodInfo.GetCurrentMethod(), // PerfCop(#)
						"Can not found expression editor for '{0}' column in the collection.");
				}
			}
		}
	}
}
