using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// The 14 standard Type 1 fonts, which a PDF may use without embedding them. Each is taken
	/// from a font installed on the machine with its metrics (Windows' Arial, Times New Roman and
	/// Courier New; else DejaVu; else Liberation, whose glyphs are not all named); Symbol and
	/// ZapfDingbats from the URW base 35 OpenType fonts, whose glyphs carry the PostScript names
	/// (alpha, a20) the encodings give; a font none of whose candidates is installed is left out.
	/// </summary>
	internal static class StandardFonts
	{
		/// <summary>
		/// A standard font: its PDF name, the installed font standing for it and its tables.
		/// </summary>
		internal class FontInfo
		{
			public string FontName;
			public GrapeCity.Documents.Text.Font Font;
			public FontTables FontTables;
		}

		private static readonly string[][] s_Candidates =
		{
			new[] { "Helvetica", "arial.ttf", "DejaVuSans.ttf", "LiberationSans-Regular.ttf" },
			new[] { "Helvetica-Bold", "arialbd.ttf", "DejaVuSans-Bold.ttf", "LiberationSans-Bold.ttf" },
			new[] { "Helvetica-Oblique", "ariali.ttf", "DejaVuSans-Oblique.ttf", "LiberationSans-Italic.ttf" },
			new[] { "Helvetica-BoldOblique", "arialbi.ttf", "DejaVuSans-BoldOblique.ttf", "LiberationSans-BoldItalic.ttf" },
			new[] { "Times-Roman", "times.ttf", "DejaVuSerif.ttf", "LiberationSerif-Regular.ttf" },
			new[] { "Times-Bold", "timesbd.ttf", "DejaVuSerif-Bold.ttf", "LiberationSerif-Bold.ttf" },
			new[] { "Times-Italic", "timesi.ttf", "DejaVuSerif-Italic.ttf", "LiberationSerif-Italic.ttf" },
			new[] { "Times-BoldItalic", "timesbi.ttf", "DejaVuSerif-BoldItalic.ttf", "LiberationSerif-BoldItalic.ttf" },
			new[] { "Courier", "cour.ttf", "DejaVuSansMono.ttf", "LiberationMono-Regular.ttf" },
			new[] { "Courier-Bold", "courbd.ttf", "DejaVuSansMono-Bold.ttf", "LiberationMono-Bold.ttf" },
			new[] { "Courier-Oblique", "couri.ttf", "DejaVuSansMono-Oblique.ttf", "LiberationMono-Italic.ttf" },
			new[] { "Courier-BoldOblique", "courbi.ttf", "DejaVuSansMono-BoldOblique.ttf", "LiberationMono-BoldItalic.ttf" },
			new[] { "Symbol", "StandardSymbolsPS.otf", "symbol.ttf", "DejaVuSans.ttf" },
			new[] { "ZapfDingbats", "D050000L.otf", "wingding.ttf", "DejaVuSans.ttf" },
		};

		/// <summary>
		/// The standard fonts found, by PDF name.
		/// </summary>
		public static readonly Dictionary<string, FontInfo> Fonts = LoadFonts();

		public static GrapeCity.Documents.Text.Font Helvetica => Get("Helvetica");

		public static GrapeCity.Documents.Text.Font HelveticaBold => Get("Helvetica-Bold");

		public static GrapeCity.Documents.Text.Font HelveticaItalic => Get("Helvetica-Oblique");

		public static GrapeCity.Documents.Text.Font HelveticaBoldItalic => Get("Helvetica-BoldOblique");

		public static GrapeCity.Documents.Text.Font ZapfDingbats => Get("ZapfDingbats");

		private static GrapeCity.Documents.Text.Font Get(string name)
		{
			return Fonts.TryGetValue(name, out var fi) ? fi.Font : null;
		}

		private static Dictionary<string, FontInfo> LoadFonts()
		{
			var files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (var dir in new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts" })
			{
				if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
					continue;
				foreach (var f in Directory.EnumerateFiles(dir, "*.?tf", SearchOption.AllDirectories))
				{
					var name = Path.GetFileName(f);
					if (!files.ContainsKey(name))
						files[name] = f;
				}
			}
			var res = new Dictionary<string, FontInfo>();
			foreach (var c in s_Candidates)
			{
				var path = c.Skip(1).Select(n => files.TryGetValue(n, out var p) ? p : null).FirstOrDefault(p => p != null);
				if (path == null)
					continue;
				try
				{
					var font = FontParser.FromFile(path, false, null);
					res[c[0]] = new FontInfo
					{
						FontName = c[0],
						Font = font,
						FontTables = font.CreateFontTables(TableTag.hmtx, TableTag.vmtx, TableTag.cmap, TableTag.post, TableTag.CFF),
					};
				}
				catch (Exception)
				{
					// An unreadable font file leaves this standard font out.
				}
			}
			return res;
		}
	}
}
