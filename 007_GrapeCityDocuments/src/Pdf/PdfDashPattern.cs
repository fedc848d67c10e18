using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Dash pattern is a part of <see cref="PdfGraphicsState"/>.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class PdfDashPattern
    {
        private float[] _dashes;
        private float _phase;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDashPattern"/> class.
        /// </summary>
        /// <param name="dashes">Dashes.</param>
        /// <param name="phase">Phase.</param>
        public PdfDashPattern(float[] dashes, float phase)
        {
            _dashes = dashes;
            _phase = phase;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDashPattern"/> class
        /// with phase set to 0.
        /// </summary>
        /// <param name="dashes">Dashes.</param>
        public PdfDashPattern(float[] dashes)
            : this(dashes, 0f)
        {
        }

        /// <summary>
        /// Gets predefined solid line pattern.
        /// </summary>
        public static readonly PdfDashPattern Solid = new PdfDashPattern(null, 0f);

        internal static PdfDashPattern Parse(IPdfArrayHolder pah)
        {
            // Only the one- or two-element forms are accepted: the dash array alone, or the dash
            // array followed by the phase.
            if (pah.Value.Count == 2 || pah.Value.Count == 1)
            {
                if (pah.TryGetFloatArray(0, out var dashArray))
                {
                    float phase = 0f;
                    // With one element the phase stays 0; with two, a non-numeric second element
                    // rejects the whole pattern.
                    if (pah.Value.Count == 1 || pah.TryGetFloat(1, out phase))
                    {
                        return new PdfDashPattern(dashArray, phase);
                    }
                }
            }
            // Every rejected input is logged and returns null rather than Solid, so callers can
            // tell invalid from solid.
            PdfDocument.ParserLog?.AddItem(new Log.LogEntryInvalidValueType(pah, typeof(PdfDashPattern)));
            return null;
        }

        /// <summary>
        /// Gets the dashes.
        /// </summary>
        /// <value>The dashes.</value>
        public float[] Dashes => _dashes;

        /// <summary>
        /// Gets the phase.
        /// </summary>
        /// <value>The phase.</value>
        public float Phase => _phase;
    }
}
