/*
 * Page modes outside full screen, four values running from UseNone at 0 to UseOC at 3.
 */
namespace GrapeCity.Documents.Pdf
{
  internal enum NonFullScreenPageMode
	{
		UseNone,
		UseOutlines,
		UseThumbs,
		UseOC
	}
}
