using System.Linq;

namespace GrapeCity.Documents.Pdf.Text.CMap
{
    /// <summary>
    /// CMap whose content can`t be extracted from the font file.
    /// </summary>
    /// <remarks>
    /// It has a name.
    /// It is impossible to extract the content so there is no way to check if the UnknownCMap is vertical, horizontal or
    /// something else, so to work properly with the documents using it one needs to provide the info somehow else.
    /// </remarks>
    internal class UnknownCMap: CMapBase
    {
        /// <summary>
        /// The name is the only information kept, since the content could not be read from the font
        /// file.
        /// </summary>
        public UnknownCMap(string name)
        {
            Name = name;
        }
    }
}
