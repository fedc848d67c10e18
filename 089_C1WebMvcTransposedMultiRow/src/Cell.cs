using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using C1.Web.Mvc;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using C1.Web.Mvc.Grid;

namespace C1.Web.Mvc.TransposedMultiRow
{
	/// <summary>
	/// Represents a cell in a <see cref="TransposedMultiRow{T}"/> instance.
	/// </summary>
	public  class Cell : ColumnBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Cell" /> class.
		/// </summary>
		public Cell() : this(null)
		{
		}

		readonly HtmlHelper _helper;

		/// <summary>
		/// The helper is passed to the base class and also kept here.
		/// </summary>
		internal Cell(HtmlHelper helper) : base(helper)
		{
			Initialize();
			_helper = helper;
		}

		/// <summary>
		/// The values match the DefaultValue attributes, so a fresh cell serializes no overrides.
		/// </summary>
		private void Initialize()
		{
			this.AllowDragging = true;
			this.AllowResizing = true;
			this.Visible = true;
			this.Colspan = 1;
		}
		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool AllowMerging { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(true)]
		public override bool AllowDragging { get; set; }

        /// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(true)]
		public override bool AllowResizing { get; set; }

        /// <summary>
        /// Hidden from editors like the other overrides; Initialize sets it to true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(true)]
		public override bool Visible { get; set; }

		#region public
		/// <summary>
		/// The number of columns that this element will span.
		/// </summary>
		[DefaultValue(1)]
		public int Colspan { get; set; }

        /// <summary>
        /// The number of rows that this element will span.
        /// </summary>
        public int Rowspan { get; set; }

		#endregion public
	}

    /// <summary>
    /// Describes a row or column inside the TransposedMultiRow,
    /// used by the sortable and pinnable APIs.
    /// </summary>
    public class CellInfo : ColumnInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CellInfo" /> class.
        /// </summary>
        public CellInfo()
        {
            // The default of -1 stands for a content row. GetColumn returns null for it, because a
            // group index must be zero or more.
            Group = -1;
        }

        #region Model

        /// <summary>
        /// Index of the header, or -1 if it is a content row.
        /// </summary>
        public int Group { get; set; }

        /// <summary>
        /// Index of the column.
        /// </summary>
        public override int Index
        {
            // Overridden only so that this member can carry its own documentation; it passes
            // straight through to the base.
            get { return base.Index; }
            set { base.Index = value; }
        }
        #endregion
    }
}
