/*
 * Looks up fonts and patterns by resource name, for code that holds only the names.
 */
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Graphics.Patterns;
using GrapeCity.Documents.Pdf.Text;

namespace GrapeCity.Documents.Pdf.Parser
{
	internal interface IResourceProvider
	{
		Font GetFont(string fontResourceName);

		PatternBase GetPattern(string patternResourceName);
	}
}
