/*
 * A mutable list of fonts that also keeps a default font, fallback fonts, fallback family names
 * and EUDC fonts. It finds or selects fonts by full name, family name, typographic family, file
 * name or path, and chooses a fallback for a single code point.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Documents.Text
{
	internal interface IFontCollection : IList<Font>, ICollection<Font>, IEnumerable<Font>, IEnumerable
	{
		Font DefaultFont { get; set; }

		Font[] GetFallbackFonts();

		void AppendFallbackFonts(params Font[] fonts);

		void RemoveFallbackFonts(params Font[] fonts);

		void ClearFallbackFonts();

		string[] GetFallbackFontFamilies();

		void AppendFallbackFontFamilies(params string[] fontFamilyNames);

		void RemoveFallbackFontFamilies(params string[] fontFamilyNames);

		void ClearFallbackFontFamilies();

		/// <summary>
		/// The EUDC members are hidden from editor completion by EditorBrowsable Never but remain
		/// callable through the interface.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		Font[] GetEudcFonts();

		[EditorBrowsable(EditorBrowsableState.Never)]
		void AppendEudcFonts(params Font[] fonts);

		[EditorBrowsable(EditorBrowsableState.Never)]
		void RemoveEudcFonts(params Font[] fonts);

		[EditorBrowsable(EditorBrowsableState.Never)]
		void ClearEudcFonts();

		/// <summary>
		/// Find variants return one Font. Select variants return a List, either a new one or the
		/// caller's own list passed as res.
		/// </summary>
		Font FindFullName(string fullFontName);

		[EditorBrowsable(EditorBrowsableState.Never)]
		Font FindFullName(string fullFontName, string fontFileName);

		/// <summary>
		/// Both family-name lookups default bold and italic to false; the array overload takes
		/// several family names at once.
		/// </summary>
		Font FindFamilyName(string fontFamilyName, bool bold = false, bool italic = false);

		Font FindFamilyName(string[] fontFamilyNames, bool bold = false, bool italic = false);

		Font FindFileName(string fontFileName);

		Font FindFontPath(string fontPath);

		[EditorBrowsable(EditorBrowsableState.Never)]
		Font FindEudcByFontPath(string eudcFontPath);

		List<Font> SelectByFullName(string fullFontName);

		void SelectByFullName(string fullFontName, List<Font> res);

		List<Font> SelectByFamilyName(string fontFamilyName);

		void SelectByFamilyName(string fontFamilyName, List<Font> res);

		List<Font> SelectByTypographicFamilyName(string typographicFamilyName);

		void SelectByTypographicFamilyName(string typographicFamilyName, List<Font> res);

		List<Font> SelectByFileName(string fontFileName);

		void SelectByFileName(string fontFileName, List<Font> res);

		List<Font> SelectByFontPath(string fontPath);

		void SelectByFontPath(string fontPath, List<Font> res);

		[EditorBrowsable(EditorBrowsableState.Never)]
		List<Font> SelectEudcByFontPath(string eudcFontPath);

		[EditorBrowsable(EditorBrowsableState.Never)]
		void SelectEudcByFontPath(string eudcFontPath, List<Font> res);

		/// <summary>
		/// Chooses a fallback font for a single code point given a base font and style. vertical,
		/// embeddable and allowEudc default to false, so a call with only four arguments passes
		/// false for all three.
		/// </summary>
		Font ChooseFallbackFont(int codePoint, Font baseFont, bool bold, bool italic, bool vertical = false, bool embeddable = false, bool allowEudc = false);
	}
}
