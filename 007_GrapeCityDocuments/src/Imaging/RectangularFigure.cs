/*
 * Flattens a rectangle, optionally transformed, into a four-point polygon with its bounding box.
 * The result stays cached until the bounds, the winding or the combined transform change. If
 * U.TooClose flags either pair of diagonal corners, the rectangle is marked collapsed and reduced
 * to two points or one. A collapsed rectangle reports no intersections and makes Flatten return
 * false; otherwise it reports two.
 */
#nullable disable

using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
    class RectangularFigure : IFigure
    {
        #region fields

        private RectangleF _bounds;
        private Matrix3x2 _ownTransform = Matrix3x2.Identity;
        private Matrix3x2 _resTransform = Matrix3x2.Identity;
        /// <summary>
        /// Reused in place while the figure stays uncollapsed, and replaced by a new array whenever
        /// a rebuild collapses or un-collapses it.
        /// </summary>
        private PointF[] _points;
        private float _minX, _maxX, _minY, _maxY;

        private bool _collapsed;
        private bool _counterclockwise;
        private bool _pointsValid;

        #endregion fields

        #region ctors

        public RectangularFigure(RectangleF bounds)
        {
            _bounds = bounds;
        }

        public RectangularFigure(float x, float y, float width, float height)
        {
            _bounds = new RectangleF(x, y, width, height);
        }

        public RectangularFigure(PointF topLeft, PointF bottomRight)
        {
            // Width and height are corner differences: (10,20) and (30,50) give width 20 and
            // height 30, and swapped corners give negative sizes.
            _bounds = new RectangleF(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
        }

        #endregion ctors

        #region properties

        public RectangleF Bounds
        {
            get { return _bounds; }
            set
            {
                // Only a real change invalidates the cache, so assigning equal bounds keeps the
                // cached points.
                if (_bounds != value)
                {
                    _bounds = value;
                    _pointsValid = false;
                }
            }
        }

        public bool Counterclockwise
        {
            get { return _counterclockwise; }
            set
            {
                if (_counterclockwise != value)
                {
                    _counterclockwise = value;
                    _pointsValid = false;
                }
            }
        }

        public Matrix3x2 Transform
        {
            get { return _ownTransform; }
            // Setting the transform leaves _pointsValid unchanged. The next Flatten still
            // rebuilds, because the combined matrix differs from _resTransform.
            set { _ownTransform = value; }
        }

        #endregion

        #region IFigure

        bool IFigure.Closed => true;

        void IFigure.Reverse()
        {
            _counterclockwise = !_counterclockwise;
            _pointsValid = false;
        }

        int IFigure.MaxIntersections => _collapsed ? 0 : 2;

        PointF[] IFigure.TransformedPoints => _points;

        float IFigure.TransformedMinX => _minX;
        float IFigure.TransformedMaxX => _maxX;
        float IFigure.TransformedMinY => _minY;
        float IFigure.TransformedMaxY => _maxY;

        #endregion

        #region public

        /// <summary>
        /// The copy carries no cached points and starts uncollapsed, so its first Flatten rebuilds.
        /// </summary>
        public IFigure Clone()
        {
            return new RectangularFigure(_bounds)
            {
                _ownTransform = _ownTransform,
                _counterclockwise = _counterclockwise,
            };
        }

        #endregion

        bool IFigure.Flatten(Matrix3x2 worldTransform)
        {
            worldTransform = _ownTransform * worldTransform;
            if (!_pointsValid || _resTransform != worldTransform)
            {
                _resTransform = worldTransform;
                UpdatePoints(worldTransform);
                _pointsValid = true;
            }

            return !_collapsed;
        }

        /// <summary>
        /// This overload flattens with the identity matrix and ignores _ownTransform.
        /// </summary>
        bool IFigure.Flatten()
        {
            if (!_pointsValid || _resTransform != Matrix3x2.Identity)
            {
                _resTransform = Matrix3x2.Identity;
                UpdatePoints(Matrix3x2.Identity);
                _pointsValid = true;
            }

            return !_collapsed;
        }

        #region implementation

        private void UpdatePoints(Matrix3x2 m)
        {
            var x = _bounds.X;
            var y = _bounds.Y;
            var width = _bounds.Width;
            var height = _bounds.Height;

            PointF p1, p2, p3, p4;
            // The corners run (x,y), (x+w,y), (x+w,y+h), (x,y+h). The counterclockwise order swaps
            // the second and fourth corners and keeps the same start.
            if (!_counterclockwise)
            {
                p1 = U.Transform(x, y, m);
                p2 = U.Transform(x + width, y, m);
                p3 = U.Transform(x + width, y + height, m);
                p4 = U.Transform(x, y + height, m);
            }
            else
            {
                p1 = U.Transform(x, y, m);
                p2 = U.Transform(x, y + height, m);
                p3 = U.Transform(x + width, y + height, m);
                p4 = U.Transform(x + width, y, m);
            }

            // Collapse is judged on the diagonals: if either diagonal's ends are too close, the
            // rectangle has no usable area. The other diagonal is kept as a two-point line while
            // its ends are far enough apart; otherwise a single point remains.
            if (U.TooClose(p1, p3) || U.TooClose(p2, p4))
            {
                _collapsed = true;
                if (!U.TooClose(p1, p3))
                {
                    _points = new[] { p1, p3 };
                }
                else if (!U.TooClose(p2, p4))
                {
                    _points = new[] { p2, p4 };
                }
                else
                {
                    _points = new[] { p1 };
                }
            }
            else
            {
                var points = _points;
                // A collapsed figure's array has one or two entries, so leaving that state needs a
                // fresh four-entry array.
                if (points == null || _collapsed)
                {
                    _points = points = new PointF[4];
                }

                _collapsed = false;
                points[0] = p1;
                points[1] = p2;
                points[2] = p3;
                points[3] = p4;
            }

            // The bounds always span all four transformed corners, collapsed or not.
            _minX = System.Math.Min(System.Math.Min(p1.X, p2.X), System.Math.Min(p3.X, p4.X));
            _maxX = System.Math.Max(System.Math.Max(p1.X, p2.X), System.Math.Max(p3.X, p4.X));
            _minY = System.Math.Min(System.Math.Min(p1.Y, p2.Y), System.Math.Min(p3.Y, p4.Y));
            _maxY = System.Math.Max(System.Math.Max(p1.Y, p2.Y), System.Math.Max(p3.Y, p4.Y));
        }

        #endregion
    }
}
