/*
 * Holds the path commands used for CFF outlines. The abstract base stores one end point as X and
 * Y; move-to and line-to set only that point, while curve-to also adds two control points. Every
 * value is set in a constructor and only read afterwards.
 */
namespace GrapeCity.Documents.Text
{

    // CFF spec: https://wwwimages2.adobe.com/content/dam/acom/en/devnet/font/pdfs/5176.CFF.pdf

    internal abstract class CffCommand
    {
        protected float _x;
        protected float _y;

        protected CffCommand() { }

        internal float X => _x;
        internal float Y => _y;
    }

    internal class CffMoveTo : CffCommand
    {
        internal CffMoveTo(float x, float y)
        {
            _x = x;
            _y = y;
        }
    }

    internal class CffLineTo : CffCommand
    {
        internal CffLineTo(float x, float y)
        {
            _x = x;
            _y = y;
        }
    }

    /// <summary>
    /// X1,Y1 and X2,Y2 are the two control points, and the inherited X,Y is where the curve ends.
    /// </summary>
    internal class CffCurveTo : CffCommand
    {
        private readonly float _x1;
        private readonly float _y1;
        private readonly float _x2;
        private readonly float _y2;

        internal CffCurveTo(float x1, float y1, float x2, float y2, float x, float y)
        {
            _x1 = x1;
            _y1 = y1;
            _x2 = x2;
            _y2 = y2;
            _x = x;
            _y = y;
        }

        internal float X1 => _x1;
        internal float Y1 => _y1;
        internal float X2 => _x2;
        internal float Y2 => _y2;
    }
}
