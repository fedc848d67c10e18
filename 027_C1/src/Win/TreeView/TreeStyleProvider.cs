using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Gives the default styles of a tree and of its columns: the built-in ones, the ones set by
	/// <see cref="SetDefaultStyles"/>, or for a column those of the tree's provider.
	/// </summary>
	internal class TreeStyleProvider
	{
		private TreeViewStyles _defaultStyles;
		private TreeStyleProvider _parentStyleProvider;
		private C1ThemeProxy _themeProxy;

		/// <summary>
		/// Gets the default styles of the tree.
		/// </summary>
		public TreeViewStyles GetDefaultTreeViewStyles()
		{
			if (_defaultStyles != null)
				return _defaultStyles;
			if (_parentStyleProvider != null)
				return _parentStyleProvider.GetDefaultTreeViewStyles();
			TreeViewStyles styles = new TreeViewStyles();
			styles.BackColor = SystemColors.Window;
			styles.ForeColor = SystemColors.WindowText;
			styles.SelectedBackColor = SystemColors.Highlight;
			styles.SelectedForeColor = SystemColors.HighlightText;
			styles.HeaderBackColor = SystemColors.Control;
			styles.HeaderForeColor = SystemColors.ControlText;
			styles.Font = System.Windows.Forms.Control.DefaultFont;
			styles.VerticalAlign = StringAlignment.Center;
			styles.BorderStyle = C1TreeViewBorderStyle.FixedSingle;
			styles.Border = 1;
			styles.BorderColor = SystemColors.ControlDark;
			styles.ShowLines = true;
			styles.LinesWidth = 1;
			styles.LinesColor = SystemColors.GrayText;
			styles.LinesStyle = DashStyle.Dot;
			styles.DropLineColor = SystemColors.WindowText;
			styles.CheckBoxColor = SystemColors.WindowText;
			return styles;
		}

		/// <summary>
		/// Gets the default styles of a column: those of the tree.
		/// </summary>
		public TreeColumnStyles GetDefaultTreeColumnStyles()
		{
			return GetDefaultTreeViewStyles();
		}

		/// <summary>
		/// Replaces the built-in defaults.
		/// </summary>
		public void SetDefaultStyles(TreeViewStyles styles)
		{
			_defaultStyles = styles;
		}

		/// <summary>
		/// Makes a column's provider follow the tree's provider.
		/// </summary>
		public void SetParentStyleProvider(TreeStyleProvider parentStyleProvider)
		{
			_parentStyleProvider = parentStyleProvider;
		}

		/// <summary>
		/// Keeps the theme whose values the tree shows; null drops it.
		/// </summary>
		public void SetThemeProxy(C1ThemeProxy themeProxy)
		{
			_themeProxy = themeProxy;
		}
	}
}
