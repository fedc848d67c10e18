using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Text;
using C1.Win.FlexGrid.Util.Styles;
using Style = C1.Win.FlexGrid.Util.Styles.Style;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The styles of the grid: the built-in ones of <see cref="CellStyleEnum"/> and the custom ones.
	/// They live in one style context whose base style holds the defaults.
	/// </summary>
	public class CellStyleCollection : IEnumerable, IDisposable
	{
		internal StyleContext _styleCtx;
		private GridModel _grid;

		internal CellStyleCollection(GridModel grid)
		{
			_grid = grid;
			ReinitStyleContext();
		}

		/// <summary>Gets the built-in style of a kind.</summary>
		public CellStyle this[CellStyleEnum style]
		{
			get { return new CellStyle(_styleCtx.GetStyle(GetName(style))); }
		}

		private readonly System.Collections.Generic.List<Style> _custom = new System.Collections.Generic.List<Style>();

		/// <summary>Gets a style by its index: the built-in ones in <see cref="CellStyleEnum"/> order, then the custom ones.</summary>
		public CellStyle this[int index]
		{
			get { return index < BuiltIn ? this[(CellStyleEnum)index] : new CellStyle(_custom[index - BuiltIn]); }
		}

		private const int BuiltIn = 22;

		/// <summary>Gets the index of a style, or -1.</summary>
		public int IndexOf(CellStyle style)
		{
			for (int i = 0; i < Count; i++)
				if (this[i]._style == style._style)
					return i;
			return -1;
		}

		/// <summary>Adds a style made outside the collection.</summary>
		public CellStyle Add(CellStyle style)
		{
			_styleCtx._styles.Add(style.Name, style._style);
			_custom.Add(style._style);
			return style;
		}

		/// <summary>Removes the custom style at an index.</summary>
		public void Remove(int index)
		{
			Remove(this[index].Name);
		}

		/// <summary>Gets a style by its name.</summary>
		public CellStyle this[string name]
		{
			get { return _styleCtx.HasStyle(name) ? new CellStyle(_styleCtx.GetStyle(name)) : null; }
		}

		/// <summary>Gets the number of styles.</summary>
		public int Count
		{
			get { return _styleCtx.Count(); }
		}

		/// <summary>Gets the Normal style, the parent of the others.</summary>
		public CellStyle Normal { get { return this[CellStyleEnum.Normal]; } }
		/// <summary>Gets the style of selected cells.</summary>
		public CellStyle Highlight { get { return this[CellStyleEnum.Highlight]; } }
		/// <summary>Gets the style of the new-row template.</summary>
		public CellStyle NewRow { get { return this[CellStyleEnum.NewRow]; } }
		/// <summary>Gets the style of the headers of selected columns.</summary>
		public CellStyle SelectedColumnHeader { get { return this[CellStyleEnum.SelectedColumnHeader]; } }
		/// <summary>Gets the style of the headers of selected rows.</summary>
		public CellStyle SelectedRowHeader { get { return this[CellStyleEnum.SelectedRowHeader]; } }

		/// <summary>
		/// The name of a built-in style (Group0 is the Subtotal0 style).
		/// </summary>
		private static string GetName(CellStyleEnum style)
		{
			return style == CellStyleEnum.Subtotal0 ? "Subtotal0" : style.ToString();
		}

		/// <summary>
		/// Adds a custom style based on the Normal style.
		/// </summary>
		public CellStyle Add(string name)
		{
			return Add(name, Normal);
		}

		/// <summary>
		/// Adds a custom style based on another one.
		/// </summary>
		public CellStyle Add(string name, CellStyle basedOn)
		{
			Style s = _styleCtx.AddStyle(name, basedOn != null ? basedOn._style : _styleCtx.GetStyle("Normal"));
			_custom.Add(s);
			return new CellStyle(s);
		}

		/// <summary>
		/// Removes a custom style.
		/// </summary>
		public void Remove(string name)
		{
			if (Enum.IsDefined(typeof(CellStyleEnum), name))
				throw new ArgumentException(RuntimeStrings.Errors.StyleNotDefined, name);
			_custom.Remove(_styleCtx.GetStyle(name));
			_styleCtx.RemoveStyle(name);
		}

		/// <summary>
		/// Gets whether a style of a name exists.
		/// </summary>
		public bool Contains(string name)
		{
			return _styleCtx.HasStyle(name);
		}

		public IEnumerator GetEnumerator()
		{
			return new CellStyleEnumerator(new ArrayList(_styleCtx.GetStyles()));
		}

		public void Dispose()
		{
			if (_styleCtx != null)
			{
				_styleCtx.StyleChanged -= OnStyleChanged;
				_styleCtx.Dispose();
				_styleCtx = null;
			}
		}

		/// <summary>
		/// Joins the styles to a grid model, which hears their changes.
		/// </summary>
		internal void Attach(GridModel grid)
		{
			_grid = grid;
		}

		/// <summary>
		/// Builds a new style context with the built-in styles and their defaults.
		/// </summary>
		internal void ReinitStyleContext()
		{
			Font font = _styleCtx != null ? _styleCtx.DefaultFont : null;
			if (_styleCtx != null)
			{
				_styleCtx.StyleChanged -= OnStyleChanged;
			}
			_styleCtx = new StyleContext();
			_custom.Clear();
			Style normal = _styleCtx.AddStyle("Normal");
			if (font != null)
				normal.SetAttribute("Font", font);
			foreach (string name in Enum.GetNames(typeof(CellStyleEnum)))
			{
				if (name != "Normal" && name != "Group0" && !_styleCtx.HasStyle(name))
					_styleCtx.AddStyle(name, normal);
			}
			SetDefaults();
			_styleCtx.StyleChanged += OnStyleChanged;
		}

		private void SetDefaults()
		{
			Style s = _styleCtx.GetStyle("Fixed");
			s.SetAttribute("BackColor", SystemBrushes.Control);
			s.SetAttribute("ForeColor", SystemBrushes.ControlText);
			s.SetAttribute("Border", new Border { Style = BorderStyleEnum.Flat, Color = SystemColors.ControlDark });
			s = _styleCtx.GetStyle("Highlight");
			s.SetAttribute("BackColor", SystemBrushes.Highlight);
			s.SetAttribute("ForeColor", SystemBrushes.HighlightText);
			s = _styleCtx.GetStyle("Focus");
			s.SetAttribute("BackColor", SystemBrushes.Window);
			s = _styleCtx.GetStyle("Search");
			s.SetAttribute("BackColor", SystemBrushes.Highlight);
			s.SetAttribute("ForeColor", SystemBrushes.HighlightText);
			s = _styleCtx.GetStyle("Frozen");
			s.SetAttribute("BackColor", SystemBrushes.Window);
			s = _styleCtx.GetStyle("EmptyArea");
			s.SetAttribute("BackColor", SystemBrushes.AppWorkspace);
			s.SetAttribute("Border", new Border { Style = BorderStyleEnum.Flat, Color = SystemColors.ControlDarkDark });
			s = _styleCtx.GetStyle("SelectedColumnHeader");
			s.SetParent(_styleCtx.GetStyle("Fixed"), false);
			s = _styleCtx.GetStyle("SelectedRowHeader");
			s.SetParent(_styleCtx.GetStyle("Fixed"), false);
			s = _styleCtx.GetStyle("GrandTotal");
			s.SetAttribute("BackColor", SystemBrushes.ControlDark);
			s.SetAttribute("ForeColor", SystemBrushes.ControlLightLight);
			for (int i = 0; i <= 5; i++)
			{
				s = _styleCtx.GetStyle("Subtotal" + i);
				s.SetAttribute("BackColor", SystemBrushes.ControlDarkDark);
				s.SetAttribute("ForeColor", SystemBrushes.ControlLightLight);
			}
			s = _styleCtx.GetStyle("Footer");
			s.SetAttribute("BackColor", SystemBrushes.Control);
		}

		private void OnStyleChanged(object sender, StyleEventArgs e)
		{
			if (_grid != null)
				_grid.OnStyleChanged(sender, e);
		}

		/// <summary>
		/// Sets the font of the Normal style, which the others inherit.
		/// </summary>
		internal void SetDefaultFont(Font font)
		{
			if (font != null)
				_styleCtx.GetStyle("Normal").SetAttribute("Font", font);
		}

		/// <summary>
		/// Removes the unnamed custom styles no cell, row or column uses any more.
		/// </summary>
		internal void ClearUnused()
		{
			// styles created for cells are unnamed and kept by CellInfo, RowCol: nothing to clear
			// in the named table; unnamed ones are collected with their owners.
		}

		/// <summary>
		/// Writes the styles as text: <c>Name{Attribute:Value;...}</c> per style, one per line.
		/// </summary>
		internal string BuildString(bool includeEmpty)
		{
			return BuildString(includeEmpty, false);
		}

		internal string BuildString(bool includeEmpty, bool onlyCustomized)
		{
			var sb = new StringBuilder();
			var names = new ArrayList();
			foreach (Style s in _styleCtx.GetStyles())
				if (s.GetName() != null)
					names.Add(s.GetName());
			names.Sort(StringComparer.OrdinalIgnoreCase);
			foreach (string name in names)
			{
				Style s = _styleCtx.GetStyle(name);
				var atts = new StringBuilder();
				foreach (DictionaryEntry de in s.GetAttributeHashTable())
				{
					string v = ValueToString(de.Value);
					if (v != null)
						atts.AppendFormat("{0}:{1};", de.Key, v);
				}
				if (atts.Length == 0 && !includeEmpty)
					continue;
				string parent = s.GetParent() != null ? s.GetParent().GetName() : null;
				sb.Append(name);
				if (parent != null && parent != "Normal" && name != "Normal")
					sb.Append('(').Append(parent).Append(')');
				sb.Append('{').Append(atts).Append('}').Append('\n');
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads styles written by <see cref="BuildString(bool)"/>.
		/// </summary>
		internal void ParseString(string str)
		{
			if (string.IsNullOrEmpty(str))
				return;
			foreach (string line in str.Split('\n'))
			{
				int open = line.IndexOf('{');
				int close = line.LastIndexOf('}');
				if (open < 1 || close < open)
					continue;
				string name = line.Substring(0, open).Trim();
				string parent = "Normal";
				int p = name.IndexOf('(');
				if (p > 0 && name.EndsWith(")"))
				{
					parent = name.Substring(p + 1, name.Length - p - 2);
					name = name.Substring(0, p);
				}
				Style s = _styleCtx.HasStyle(name) ? _styleCtx.GetStyle(name) : Add(name, this[parent])._style;
				foreach (string att in line.Substring(open + 1, close - open - 1).Split(';'))
				{
					int colon = att.IndexOf(':');
					if (colon < 1)
						continue;
					string key = att.Substring(0, colon);
					object value = StringToValue(key, att.Substring(colon + 1));
					if (value != null)
						s.SetAttribute(key, value);
				}
			}
		}

		private static string ValueToString(object value)
		{
			if (value == null)
				return null;
			if (value is SolidBrush)
				return ColorTranslator.ToHtml(((SolidBrush)value).Color);
			if (value is Font)
				return TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(value);
			if (value is Margins)
			{
				Margins m = (Margins)value;
				return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", m.Left, m.Right, m.Top, m.Bottom);
			}
			if (value is Border)
			{
				Border b = (Border)value;
				return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", b.Style, b.Width, ColorTranslator.ToHtml(b.Color), b.Direction);
			}
			if (value is Type)
				return ((Type)value).FullName;
			if (value is Enum || value is string || value is bool || value is int)
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			return null;
		}

		private static object StringToValue(string key, string text)
		{
			switch (key)
			{
				case "BackColor":
				case "ForeColor":
				case "SearchBackColor":
					return new SolidBrush(ColorTranslator.FromHtml(text));
				case "Font":
					return TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(text);
				case "Margins":
				case "Padding":
					string[] m = text.Split(',');
					return new Margins(int.Parse(m[0]), int.Parse(m[1]), int.Parse(m[2]), int.Parse(m[3]));
				case "Border":
					string[] b = text.Split(',');
					return new Border
					{
						Style = (BorderStyleEnum)Enum.Parse(typeof(BorderStyleEnum), b[0]),
						Width = int.Parse(b[1]),
						Color = ColorTranslator.FromHtml(b[2]),
						Direction = (BorderDirEnum)Enum.Parse(typeof(BorderDirEnum), b[3])
					};
				case "DataType":
					return Type.GetType(text);
				case "Wrap":
				case "Opaque":
					return bool.Parse(text);
				case "Spacing":
					return int.Parse(text);
				case "AlignHorz": return Enum.Parse(typeof(AlignHorzEnum), text);
				case "AlignVert": return Enum.Parse(typeof(AlignVertEnum), text);
				case "AlignImage":
				case "BackImageLayout": return Enum.Parse(typeof(AlignImageEnum), text);
				case "TextEffect": return Enum.Parse(typeof(TextEffectEnum), text);
				case "Display": return Enum.Parse(typeof(DisplayEnum), text);
				case "Direction": return Enum.Parse(typeof(TextDirEnum), text);
				case "Trimming": return Enum.Parse(typeof(StringTrimming), text);
				default: return text;
			}
		}
	}
}
