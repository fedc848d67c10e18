/*
 * How far fallback font lookup may reach: the default scope, the font collection only, or nowhere.
 */
namespace GrapeCity.Documents.Text
{
	internal enum FontFallbackScope
	{
		Default,
		FontCollectionOnly,
		None
	}
}
