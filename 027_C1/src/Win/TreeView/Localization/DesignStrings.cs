using System.Globalization;

namespace C1.Win.TreeView.Localization
{
	/// <summary>
	/// Holds the resource manager and UI culture of the tree view's design-time strings.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	public static class DesignStrings
	{
		private static System.Resources.ResourceManager _rm;
		private static CultureInfo _ci;

		/// <summary>
		/// Gets or sets the resource manager of the strings; null keeps the built-in texts.
		/// </summary>
		public static System.Resources.ResourceManager ResourceManager
		{
			get { return _rm; }
			set { _rm = value; }
		}

		/// <summary>
		/// Gets the UI culture the strings are read in.
		/// </summary>
		public static CultureInfo UICulture
		{
			get
			{
				if (_ci == null)
					_ci = CultureInfo.CurrentUICulture;
				return _ci;
			}
		}
	}
}
