/*
 * Lattice-form triangle mesh shading; only its type is added to the stream-backed base.
 */
namespace GrapeCity.Documents.Pdf.Graphics.Shadings
{
    internal class Type5Shading : StreamShadingBase
    {
        public override ShadingType Type
        {
            get { return ShadingType.LatticeFormGouraudShadedTriangleMesh; }
        }
    }
}
