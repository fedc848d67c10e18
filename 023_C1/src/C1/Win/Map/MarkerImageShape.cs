using C1.Win.Map.Design;
using C1.Win.Map.Localization;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

namespace C1.Win.Map
{
    /// <summary>
    /// Represents a custom shape drawn using an image stored in a PNG format file.
    /// </summary>
    [DesignerSerializer(typeof(MarkerImageShapeCodeDomSerializer), typeof(CodeDomSerializer))]
    public class MarkerImageShape : CustomShape
    {
        private Image _image;

        /// <summary>
        /// Gets or sets the image of the shape.
        /// </summary>
        [C1Category("Appearance"), C1Description("MarkerImageShape.Image", "Gets or sets the image of the shape.")]
        [NotifyParentProperty(true)]
        public Image Image
        {
            get
            {
                return _image;
            }

            set
            {
                // Assigning the same instance raises no change notification and so triggers no
                // redraw.
                if (_image == value)
                {
                    return;
                }

                _image = value;
                NotifyChanges();
            }
        }

        private bool ShouldSerializeImage()
        {
            return Image != null;
        }

        private void ResetImage()
        {
            Image = null;
        }

        private PointF _pinPoint = DefPinPoint;
        /// <summary>
        /// The pin point is a fraction of the image size: (0.5, 0.5) is the centre, (0, 0) the
        /// top-left corner.
        /// </summary>
        private static readonly PointF DefPinPoint = new PointF(0.5f, 0.5f);

        /// <summary>
        /// Gets or sets a point indicating the pin point of the image.
        /// </summary>
        [C1Category("Behavior"), C1Description("MarkerImageShape.PinPoint", "Gets or sets a point indicating the pin point of the image.")]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(PointFConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PointF PinPoint
        {
            get
            {
                return _pinPoint;
            }

            set
            {
                // An equal value returns before the range check and raises no notification.
                if (_pinPoint == value)
                {
                    return;
                }

                // Both coordinates must lie in [0, 1], because they are fractions of the image
                // width and height.
                if (value.X < 0 || value.X > 1 ||
                    value.Y < 0 || value.Y > 1)
                {
                    throw new ArgumentOutOfRangeException("value", Strings.ValidPinPointRange);
                }

                _pinPoint = value;
                NotifyChanges();
            }
        }

        private bool ShouldSerializePinPoint()
        {
            return _pinPoint != DefPinPoint;
        }

        private void ResetPinPoint()
        {
            PinPoint = DefPinPoint;
        }

        /// <summary>
        /// Gets the shape bounds to be passed to the <see cref="CustomShape.Draw"/> method. This method is overridden to
        /// take the pin point into account (by moving the passed rectangle to match the requested pin point) before drawing.
        /// </summary>
        /// <param name="g">A <see cref="Graphics"/> object used for drawing.</param>
        /// <param name="bounds">Original shape bounds (shape outline).</param>
        /// <param name="style">Current marker style.</param>
        /// <returns>Modified shape bounds to be passed to <see cref="CustomShape.Draw"/>.</returns>
        public override RectangleF GetDrawingBounds(Graphics g, RectangleF bounds, Style style)
        {
            // Shifts the rectangle so the pin point lands where the centre was. For example, width
            // 20 with X = 1 gives an offset of 20 * (0.5 - 1) = -10, so the right edge sits on the
            // original centre.
            float offsetX = bounds.Width * (0.5f - _pinPoint.X);
            float offsetY = bounds.Height * (0.5f - _pinPoint.Y);

            bounds.Offset(offsetX, offsetY);

            return bounds;
        }

        /// <summary>
        /// Draws the custom shape.
        /// </summary>
        /// <param name="g">A <see cref="Graphics"/> object used for drawing.</param>
        /// <param name="bounds">Rectangle defining shape bounds.</param>
        /// <param name="style">Current marker style.</param>
        public override void Draw(Graphics g, RectangleF bounds, Style style)
        {
            // With no image, nothing is drawn and no exception is thrown.
            if (Image == null)
            {
                return;
            }

            // The bounds are rounded to whole pixels, so the image draws at an integer size and
            // position.
            g.DrawImage(Image, Rectangle.Round(bounds));
        }

        /// <summary>
        /// True when either the image or the pin point differs from its default.
        /// </summary>
        internal bool ShouldSerialize()
        {
            return ShouldSerializeImage() || ShouldSerializePinPoint();
        }

        internal void Reset()
        {
            ResetImage();
            ResetPinPoint();
        }
    }
}
