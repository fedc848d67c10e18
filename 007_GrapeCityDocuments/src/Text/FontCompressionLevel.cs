/*
 * Font compression settings Store, Fast and Default, numbered 0 to 2.
 */
namespace GrapeCity.Documents.Text
{
	internal enum FontCompressionLevel
	{
		Store,
		Fast,
		Default
	}
}
