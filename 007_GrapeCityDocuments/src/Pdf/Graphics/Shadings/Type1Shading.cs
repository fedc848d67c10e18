/*
 * Function-based shading; only its type is defined here.
 */
namespace GrapeCity.Documents.Pdf.Graphics.Shadings
{
    internal class Type1Shading : ShadingBase
    {
        public override ShadingType Type
        {
            get { return ShadingType.FunctionBased; }
        }
    }
}
