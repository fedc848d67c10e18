/*
 * Tells whether image data comes from a file path, a stream or memory.
 */
namespace GrapeCity.Documents.Drawing
{
	enum ImageBinding
	{
		FilePath,
		Stream,
		InMemoryData
	}
}
