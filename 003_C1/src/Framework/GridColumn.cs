using System;

namespace C1.Framework
{
	/// <summary>
	/// A grid column. see GridPanel.
	/// </summary>
    public class GridColumn : ValueElement
    {
		/// <summary>
		/// -1 means no minimum is set. GridPanel raises this value with Math.Max during its column
		/// pass.
		/// </summary>
		internal int MinWidth
		{
			get { return this._minWidth; }
			set
			{
				if (this._minWidth != value)
				{
					this._minWidth = value;
				}
			}
		}
		private int _minWidth = -1;

		public GridColumn()
            : base()
        {
        }

		/// <summary>
		/// This hides the base Width rather than overriding it, so code that reads through a
		/// base-typed reference skips the MinWidth clamp.
		/// </summary>
		public int Width
		{
			// Width never reports less than MinWidth. A value of -1 has no effect because widths
			// are not negative.
			get { return Math.Max(this._minWidth, base.Width); }
			set { base.Width = value; }
		}
    }
}
