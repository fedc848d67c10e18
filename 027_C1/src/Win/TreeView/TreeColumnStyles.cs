using System.ComponentModel;
using System.Drawing;
using C1.Win.TreeView.Localization;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Represents the styles of a <see cref="C1TreeColumn"/>: its cells and its header.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class TreeColumnStyles : TreeNodeCellStyles
	{
		private Color _headerBackColor;
		private Color _headerForeColor;
		private Color _defaultHeaderBackColor;
		private Color _defaultHeaderForeColor;

		/// <summary>
		/// Gets or sets the background color of the column header.
		/// </summary>
		[C1Description("TreeColumnStyles.HeaderBackColor", "Gets or sets the background color of the column header.")]
		public Color HeaderBackColor
		{
			get { return _headerBackColor; }
			set { SetField(ref _headerBackColor, value, "HeaderBackColor"); }
		}

		internal bool ShouldSerializeHeaderBackColor() { return !HeaderBackColor.Equals(_defaultHeaderBackColor); }
		internal void ResetHeaderBackColor() { HeaderBackColor = _defaultHeaderBackColor; }

		/// <summary>
		/// Gets or sets the text color of the column header.
		/// </summary>
		[C1Description("TreeColumnStyles.HeaderForeColor", "Gets or sets the text color of the column header.")]
		public Color HeaderForeColor
		{
			get { return _headerForeColor; }
			set { SetField(ref _headerForeColor, value, "HeaderForeColor"); }
		}

		internal bool ShouldSerializeHeaderForeColor() { return !HeaderForeColor.Equals(_defaultHeaderForeColor); }
		internal void ResetHeaderForeColor() { HeaderForeColor = _defaultHeaderForeColor; }

		internal override void Merge(TreeNodeCellStyles styles)
		{
			BeginUpdate();
			base.Merge(styles);
			TreeColumnStyles columnStyles = styles as TreeColumnStyles;
			if (columnStyles != null)
			{
				HeaderBackColor = columnStyles.HeaderBackColor;
				HeaderForeColor = columnStyles.HeaderForeColor;
			}
			EndUpdate();
		}

		internal override void SetDefaultStyles(TreeNodeCellStyles defaultStyles, bool reset = false)
		{
			if (reset)
				BeginUpdate();
			base.SetDefaultStyles(defaultStyles, reset);
			TreeColumnStyles columnStyles = defaultStyles as TreeColumnStyles;
			if (columnStyles != null)
			{
				bool resetHeaderBackColor = !ShouldSerializeHeaderBackColor();
				bool resetHeaderForeColor = !ShouldSerializeHeaderForeColor();
				_defaultHeaderBackColor = columnStyles.HeaderBackColor;
				_defaultHeaderForeColor = columnStyles.HeaderForeColor;
				if (reset)
				{
					if (resetHeaderBackColor) ResetHeaderBackColor();
					if (resetHeaderForeColor) ResetHeaderForeColor();
				}
			}
			if (reset)
				EndUpdate();
		}

		/// <summary>
		/// Resets visual styles.
		/// </summary>
		protected internal override void ResetStyles()
		{
			BeginUpdate();
			base.ResetStyles();
			ResetHeaderBackColor();
			ResetHeaderForeColor();
			EndUpdate();
		}

		/// <summary>
		/// Checks the styles was changed.
		/// </summary>
		protected internal override bool ShouldSerialize()
		{
			return base.ShouldSerialize() || ShouldSerializeHeaderBackColor() || ShouldSerializeHeaderForeColor();
		}

		/// <summary>
		/// Provides a string representation of this object.
		/// </summary>
		public override string ToString()
		{
			return "Styles of column";
		}
	}
}
