using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using C1.Win.TreeView.Localization;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Represents the styles of a node or of a node cell of <see cref="C1TreeView"/>.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class TreeNodeCellStyles : INotifyPropertyChanged
	{
		/// <summary>
		/// Current values; each has a matching _default field that ShouldSerialize and Reset
		/// compare against and restore.
		/// </summary>
		private Color _backColor;
		private Color _foreColor;
		private Color _selectedBackColor;
		private Color _selectedForeColor;
		private Font _font;
		private StringAlignment _horizontalAlign;
		private StringAlignment _verticalAlign;

		private Color _defaultBackColor;
		private Color _defaultForeColor;
		private Color _defaultSelectedBackColor;
		private Color _defaultSelectedForeColor;
		private Font _defaultFont;
		private StringAlignment _defaultHorizontalAlign;
		private StringAlignment _defaultVerticalAlign;

		private bool _bound;
		private int _updating;
		private bool _changed;

		/// <summary>
		/// Occurs when a style property changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Gets or sets the background color of the cells.
		/// </summary>
		[C1Description("TreeNodeCellStyles.BackColor", "Gets or sets the background color of the cells.")]
		public Color BackColor
		{
			get { return _backColor; }
			set { SetField(ref _backColor, value, "BackColor"); }
		}

		internal bool ShouldSerializeBackColor() { return !BackColor.Equals(_defaultBackColor); }
		internal void ResetBackColor() { BackColor = _defaultBackColor; }

		/// <summary>
		/// Gets or sets the text color of the cells.
		/// </summary>
		[C1Description("TreeNodeCellStyles.ForeColor", "Gets or sets the text color of the cells.")]
		public Color ForeColor
		{
			get { return _foreColor; }
			set { SetField(ref _foreColor, value, "ForeColor"); }
		}

		internal bool ShouldSerializeForeColor() { return !ForeColor.Equals(_defaultForeColor); }
		internal void ResetForeColor() { ForeColor = _defaultForeColor; }

		/// <summary>
		/// Gets or sets the background color of the cells of selected nodes.
		/// </summary>
		[C1Description("TreeNodeCellStyles.SelectedBackColor", "Gets or sets the background color of the cells of selected nodes.")]
		public Color SelectedBackColor
		{
			get { return _selectedBackColor; }
			set { SetField(ref _selectedBackColor, value, "SelectedBackColor"); }
		}

		internal bool ShouldSerializeSelectedBackColor() { return !SelectedBackColor.Equals(_defaultSelectedBackColor); }
		internal void ResetSelectedBackColor() { SelectedBackColor = _defaultSelectedBackColor; }

		/// <summary>
		/// Gets or sets the text color of the cells of selected nodes.
		/// </summary>
		[C1Description("TreeNodeCellStyles.SelectedForeColor", "Gets or sets the text color of the cells of selected nodes.")]
		public Color SelectedForeColor
		{
			get { return _selectedForeColor; }
			set { SetField(ref _selectedForeColor, value, "SelectedForeColor"); }
		}

		internal bool ShouldSerializeSelectedForeColor() { return !SelectedForeColor.Equals(_defaultSelectedForeColor); }
		internal void ResetSelectedForeColor() { SelectedForeColor = _defaultSelectedForeColor; }

		/// <summary>
		/// Gets or sets the font of the cells.
		/// </summary>
		[C1Description("TreeNodeCellStyles.Font", "Gets or sets the font of the cells.")]
		public Font Font
		{
			get { return _font; }
			set { SetField(ref _font, value, "Font"); }
		}

		internal bool ShouldSerializeFont() { return !Equals(Font, _defaultFont); }
		internal void ResetFont() { Font = _defaultFont; }

		/// <summary>
		/// Gets or sets the horizontal alignment of the cell content.
		/// </summary>
		[C1Description("TreeNodeCellStyles.HorizontalAlign", "Gets or sets the horizontal alignment of the cell content.")]
		public StringAlignment HorizontalAlign
		{
			get { return _horizontalAlign; }
			set { SetField(ref _horizontalAlign, value, "HorizontalAlign"); }
		}

		internal bool ShouldSerializeHorizontalAlign() { return !HorizontalAlign.Equals(_defaultHorizontalAlign); }
		internal void ResetHorizontalAlign() { HorizontalAlign = _defaultHorizontalAlign; }

		/// <summary>
		/// Gets or sets the vertical alignment of the cell content.
		/// </summary>
		[C1Description("TreeNodeCellStyles.VerticalAlign", "Gets or sets the vertical alignment of the cell content.")]
		public StringAlignment VerticalAlign
		{
			get { return _verticalAlign; }
			set { SetField(ref _verticalAlign, value, "VerticalAlign"); }
		}

		internal bool ShouldSerializeVerticalAlign() { return !VerticalAlign.Equals(_defaultVerticalAlign); }
		internal void ResetVerticalAlign() { VerticalAlign = _defaultVerticalAlign; }

		/// <summary>
		/// Converts a cell alignment to the alignment of the elements.
		/// </summary>
		internal static C1.Framework.Alignment FromHorizontalAlignment(StringAlignment align)
		{
			return align == StringAlignment.Center ? C1.Framework.Alignment.Center
				: align == StringAlignment.Far ? C1.Framework.Alignment.Far : C1.Framework.Alignment.Near;
		}

		/// <summary>
		/// Converts a cell alignment to the alignment of the elements.
		/// </summary>
		internal static C1.Framework.Alignment FromVerticalAlignment(StringAlignment align)
		{
			return FromHorizontalAlignment(align);
		}

		/// <summary>
		/// Sets a field and, while the styles are bound, tells the listeners; inside
		/// BeginUpdate/EndUpdate one notice is sent at the end.
		/// </summary>
		protected void SetField<T>(ref T field, T value, string name)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return;
			field = value;
			if (_updating > 0)
				_changed = true;
			else
				OnPropertyChanged(name);
		}

		protected void BeginUpdate()
		{
			_updating++;
		}

		protected void EndUpdate()
		{
			if (_updating > 0 && --_updating == 0 && _changed)
			{
				_changed = false;
				OnPropertyChanged(string.Empty);
			}
		}

		private void OnPropertyChanged(string name)
		{
			if (_bound)
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// Starts telling listeners of changes.
		/// </summary>
		internal void BindStyles()
		{
			_bound = true;
		}

		/// <summary>
		/// Stops telling listeners of changes.
		/// </summary>
		internal void UnbindStyles()
		{
			_bound = false;
		}

		/// <summary>
		/// Takes all values of the other styles.
		/// </summary>
		internal virtual void Merge(TreeNodeCellStyles styles)
		{
			BeginUpdate();
			BackColor = styles.BackColor;
			ForeColor = styles.ForeColor;
			SelectedBackColor = styles.SelectedBackColor;
			SelectedForeColor = styles.SelectedForeColor;
			Font = styles.Font;
			HorizontalAlign = styles.HorizontalAlign;
			VerticalAlign = styles.VerticalAlign;
			EndUpdate();
		}

		/// <summary>
		/// Adopts the values of defaultStyles as the new defaults; with reset, the properties that
		/// were at the old defaults move to the new ones.
		/// </summary>
		internal virtual void SetDefaultStyles(TreeNodeCellStyles defaultStyles, bool reset = false)
		{
			if (reset)
				BeginUpdate();
			bool resetBackColor = !ShouldSerializeBackColor();
			bool resetForeColor = !ShouldSerializeForeColor();
			bool resetSelectedBackColor = !ShouldSerializeSelectedBackColor();
			bool resetSelectedForeColor = !ShouldSerializeSelectedForeColor();
			bool resetFont = !ShouldSerializeFont();
			bool resetHorizontalAlign = !ShouldSerializeHorizontalAlign();
			bool resetVerticalAlign = !ShouldSerializeVerticalAlign();
			_defaultBackColor = defaultStyles.BackColor;
			_defaultForeColor = defaultStyles.ForeColor;
			_defaultSelectedBackColor = defaultStyles.SelectedBackColor;
			_defaultSelectedForeColor = defaultStyles.SelectedForeColor;
			_defaultFont = defaultStyles.Font;
			_defaultHorizontalAlign = defaultStyles.HorizontalAlign;
			_defaultVerticalAlign = defaultStyles.VerticalAlign;
			if (reset)
			{
				if (resetBackColor) ResetBackColor();
				if (resetForeColor) ResetForeColor();
				if (resetSelectedBackColor) ResetSelectedBackColor();
				if (resetSelectedForeColor) ResetSelectedForeColor();
				if (resetFont) ResetFont();
				if (resetHorizontalAlign) ResetHorizontalAlign();
				if (resetVerticalAlign) ResetVerticalAlign();
				EndUpdate();
			}
		}

		/// <summary>
		/// Resets visual styles.
		/// </summary>
		protected internal virtual void ResetStyles()
		{
			BeginUpdate();
			ResetBackColor();
			ResetForeColor();
			ResetSelectedBackColor();
			ResetSelectedForeColor();
			ResetFont();
			ResetHorizontalAlign();
			ResetVerticalAlign();
			EndUpdate();
		}

		/// <summary>
		/// Checks the styles was changed.
		/// </summary>
		protected internal virtual bool ShouldSerialize()
		{
			return ShouldSerializeBackColor() || ShouldSerializeForeColor() || ShouldSerializeSelectedBackColor() ||
				   ShouldSerializeSelectedForeColor() || ShouldSerializeFont() || ShouldSerializeHorizontalAlign() ||
				   ShouldSerializeVerticalAlign();
		}

		/// <summary>
		/// Provides a string representation of this object.
		/// </summary>
		public override string ToString()
		{
			return "Styles of node cells";
		}
	}
}
