/*
 * Runs a content stream through the base processor from an identity transform, optionally starting
 * from a copy of a given graphics state, and leaves form XObjects unvisited.
 */
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Text;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Pdf.Graphics.Shadings;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Pdf.Util
{
    class ContentStreamAnalyzer : ContentStreamProcessor
    {
        public ContentStreamAnalyzer(IContentStreamEnumerator enumerator, ResourceDictionary resourceDictionary, GraphicsState initialGraphicsState) :
            base(enumerator, Matrix3x2.Identity, resourceDictionary)
        {
            if (initialGraphicsState != null)
                CurrentGraphicsState.AssignFrom(initialGraphicsState);
        }
        
        /// <summary>
        /// Left empty, so a form's own content stream is never walked.
        /// </summary>
        protected override void ProcessFormXObject(string formResourceName, FormXObject fxo)
        {
        }
    }
}
