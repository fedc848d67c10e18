// Stand-in for GrapeCity.Documents.Excel (see the .csproj): named cell styles of a workbook. A style keeps what was
// set on it and hands that to the ClosedXML style of each cell it is given to; the "Normal" style is the workbook's
// default style.
using System.Collections.Generic;
using System.Drawing;
using ClosedXML.Excel;

namespace GrapeCity.Documents.Excel
{
	internal class StyleCollection : IStyleCollection
	{
		private readonly Workbook _book;
		private readonly Dictionary<string, Style> _styles = new Dictionary<string, Style>();

		internal StyleCollection(Workbook book)
		{
			_book = book;
		}

		public IStyle this[string name]
		{
			get { return name == "Normal" ? new Style(() => _book._book.Style) : _styles[name]; }
		}

		public IStyle Add(string name)
		{
			Style s = new Style(null);
			_styles.Add(name, s);
			return s;
		}

		public bool Contains(string name)
		{
			return name == "Normal" || _styles.ContainsKey(name);
		}
	}

	internal class Style : IStyle, IFont, IInterior
	{
		// the settings, each written to a ClosedXML style when the style is applied
		private readonly List<System.Action<IXLStyle>> _settings = new List<System.Action<IXLStyle>>();
		// the style written through at once (the workbook's default style), or null
		private readonly System.Func<IXLStyle> _target;

		internal Style(System.Func<IXLStyle> target)
		{
			_target = target;
		}

		private void Set(System.Action<IXLStyle> setting)
		{
			if (_target != null)
				setting(_target());
			else
				_settings.Add(setting);
		}

		internal void Apply(IXLStyle style)
		{
			foreach (System.Action<IXLStyle> setting in _settings)
				setting(style);
		}

		public IFont Font { get { return this; } }
		public IInterior Interior { get { return this; } }

		public bool WrapText { set { Set(s => s.Alignment.WrapText = value); } }
		public int Orientation { set { Set(s => s.Alignment.TextRotation = value); } }
		public string NumberFormat { set { Set(s => s.NumberFormat.Format = value); } }

		public HorizontalAlignment HorizontalAlignment
		{
			set
			{
				XLAlignmentHorizontalValues h = value == HorizontalAlignment.Left ? XLAlignmentHorizontalValues.Left
					: value == HorizontalAlignment.Center ? XLAlignmentHorizontalValues.Center
					: value == HorizontalAlignment.Right ? XLAlignmentHorizontalValues.Right : XLAlignmentHorizontalValues.General;
				Set(s => s.Alignment.Horizontal = h);
			}
		}

		public VerticalAlignment VerticalAlignment
		{
			set
			{
				XLAlignmentVerticalValues v = value == VerticalAlignment.Top ? XLAlignmentVerticalValues.Top
					: value == VerticalAlignment.Center ? XLAlignmentVerticalValues.Center : XLAlignmentVerticalValues.Bottom;
				Set(s => s.Alignment.Vertical = v);
			}
		}

		string IFont.Name { set { Set(s => s.Font.FontName = value); } }
		double IFont.Size { set { Set(s => s.Font.FontSize = value); } }
		bool IFont.Bold { set { Set(s => s.Font.Bold = value); } }
		bool IFont.Italic { set { Set(s => s.Font.Italic = value); } }
		bool IFont.Strikethrough { set { Set(s => s.Font.Strikethrough = value); } }
		UnderlineType IFont.Underline
		{
			set { Set(s => s.Font.Underline = value == UnderlineType.Single ? XLFontUnderlineValues.Single : XLFontUnderlineValues.None); }
		}
		Color IFont.Color { set { Set(s => s.Font.FontColor = XLColor.FromColor(value)); } }
		Color IInterior.Color { set { Set(s => s.Fill.BackgroundColor = XLColor.FromColor(value)); } }
	}
}
