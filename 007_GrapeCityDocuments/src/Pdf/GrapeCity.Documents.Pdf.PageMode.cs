/*
 * Page modes with Automatic at 0, ahead of six named display modes.
 */
namespace GrapeCity.Documents.Pdf
{
  internal enum PageMode
	{
		Automatic,
		UseNone,
		UseOutlines,
		UseThumbs,
		FullScreen,
		UseOC,
		UseAttachments
	}
}
