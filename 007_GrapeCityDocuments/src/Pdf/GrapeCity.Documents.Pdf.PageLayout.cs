/*
 * Six page layout choices, with SinglePage as the default 0.
 */
namespace GrapeCity.Documents.Pdf
{
  internal enum PageLayout
	{
		SinglePage,
		OneColumn,
		TwoColumnLeft,
		TwoColumnRight,
		TwoPageLeft,
		TwoPageRight
	}
}
