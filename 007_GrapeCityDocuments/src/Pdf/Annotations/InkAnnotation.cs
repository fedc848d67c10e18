/*
 * Holds a freehand ink annotation as a list of strokes, where each stroke is an array of points.
 * Read fills the stroke list from the dictionary's InkList entry. UpdateCoords maps every stored
 * point through Convert in place. Draw builds one open path from all strokes and strokes it with
 * the annotation's color, opacity, border width and dash pattern. Adding, removing or replacing a
 * stroke in Paths raises the collection event that marks the appearance as changed.
 */
using System.Collections.Generic;
using C1.Win.Document.Util;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using System.Numerics;
using System.Collections.ObjectModel;

using FigureEnd = GrapeCity.Documents.Drawing.FigureEnd;
using FillMode = GrapeCity.Documents.Drawing.FillMode;

namespace GrapeCity.Documents.Pdf.Annotations
{
    class InkAnnotation : MarkupAnnotation
    {
        /// <summary>
        /// Keys this type handles: a copy of the markup set plus InkList. GetKnownProps returns
        /// this set.
        /// </summary>
        private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>(MarkupAnnotation.s_KnownProps) { "InkList" };

        /// <summary>
        /// Each array is one stroke. The constructor creates the collection and hooks its event,
        /// and the field is never reassigned.
        /// </summary>
        private ObservableCollection<PointF[]> _paths;

        public InkAnnotation()
        {
            _paths = new ObservableCollection<PointF[]>();
            // Only collection-level changes reach this handler. Editing points inside an array
            // that is already in the list raises no event.
            _paths.CollectionChanged += OnPathsChanged;
        }

        internal override HashSet<string> GetKnownProps()
        {
            return s_KnownProps;
        }

        /// <summary>
        /// After the base class updates its own coordinates, every point of every stroke is
        /// converted in place.
        /// </summary>
        internal override void UpdateCoords()
        {
            base.UpdateCoords();
            foreach (var path in Paths)
            {
                for (var i = 0; i < path.Length; i++)
                {
                    path[i] = Convert(path[i]);
                }
            }
        }

        internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);
            // Each InkList element must be a number array with an even count, or it is skipped.
            // For example, [10 20 30 40] becomes the points (10,20) and (30,40).
            if (pdh.TryGetArray("InkList", out var arr))
            {
                for (var i = 0; i < arr.Value.Count; i++)
                {
                    if (arr.TryGetFloatArray(i, out var floatPoints) && floatPoints.Length % 2 == 0)
                    {
                        var path = new PointF[floatPoints.Length / 2];
                        for (var j = 0; j < path.Length; j++)
                        {
                            path[j] = new PointF(floatPoints[j * 2], floatPoints[j * 2 + 1]);
                        }

                        // Adds through Paths, so each stroke read also raises the
                        // appearance-changed notification.
                        Paths.Add(path);
                    }
                }
            }
        }

        internal override string GetPdfType()
        {
            return "Ink";
        }

        void OnPathsChanged(object sender, System.EventArgs e)
        {
            OnPropertyAffectingAppearanceChanged();
        }

        private protected override Color GetDefColor()
        {
            return Color.Transparent;
        }

        internal override void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
        {
            var color = PdfUtil.GetColor(Opacity, Color);
            if (color.IsVisible() && LineWidth > 0)
            {
                var currTransform = graphics.GetTransform();
                // Stroke points are in annotation coordinates, so m becomes the graphics transform
                // for the whole path. The earlier transform is restored at the end.
                graphics.SetTransform(m);
                using (var path = graphics.CreatePath())
                {
                    foreach (var curvePoints in Paths)
                    {
                        if (curvePoints != null)
                        {
                            // Null strokes and strokes with fewer than two points add no figure.
                            if (curvePoints.Length >= 2)
                            {
                                if (curvePoints.Length == 2)
                                {
                                    path.BeginFigure(curvePoints[0]);
                                    path.AddLine(curvePoints[1]);
                                    path.EndFigure(FigureEnd.Open);
                                }
                                else
                                {
                                    // Three or more points are smoothed with tension 0.5. The
                                    // result is read as a start point followed by groups of three
                                    // Bezier points, so the loop expects 1 + 3k entries.
                                    var pts = PdfUtil.BuildCurve(curvePoints, 0.5f);
                                    path.BeginFigure(pts[0]);
                                    for (int i = 1; i < pts.Count; i += 3)
                                    {
                                        path.AddBezier(pts[i], pts[i + 1], pts[i + 2]);
                                    }
                                    path.EndFigure(FigureEnd.Open);
                                }
                            }
                        }
                    }

                    path.Close();
                    // All strokes share one path, so they share one stroke width and one dash
                    // pattern.
                    graphics.DrawPath(path, color, LineWidth, PdfUtil.FromPdfDashPattern(LineDashPattern, LineWidth));
                }
                graphics.SetTransform(currTransform);
            }
        }

        public float LineWidth
        {
            get => Border.Width;
            set => Border.Width = value;
        }

        public float[] LineDashPattern
        {
            get => Border.DashPattern;
            set
            {
                Border.DashPattern = value;
                // A null or empty pattern makes the border solid; any other pattern makes it
                // dashed.
                Border.Style = value == null || value.Length == 0 ? BorderStyle.Solid : BorderStyle.Dashed;
            }
        }
        public ObservableCollection<PointF[]> Paths
        {
            get => _paths;
        }
    }
}
