/*
 * Converts pixel values between DPI settings against a 96-DPI base. SetCurrentDPI records old and
 * new scale factors; Scale multiplies by the new factor, while Rescale first divides by the old
 * factor and then scales. Before any SetCurrentDPI call both factors are 1.0.
 */
using System.Drawing;

namespace C1.Win.Input.Utils
{
    internal class DPIService
    {
        private const int DEFAULT_DPI = 96;

        private int _currentDPI = DEFAULT_DPI;
        private double _currentScaleFactor = 1.0;
        private double _oldScaleFactor = 1.0;
        private int _oldDPI = DEFAULT_DPI;
        public void SetCurrentDPI(int oldDpi, int newDpi)
        {
            _currentDPI = newDpi;
            _currentScaleFactor = (double)newDpi / DEFAULT_DPI;

            _oldDPI = oldDpi;
            _oldScaleFactor = (double)oldDpi / DEFAULT_DPI;
        }

        public int Rescale(int currentValue)
        {
            var value = (int)((currentValue / _oldScaleFactor) + (currentValue > 0 ? 0.4995f : -0.4995f));
            return Scale(value);
        }

        public System.Drawing.Size Rescale(System.Drawing.Size currentSize)
        {
            return new System.Drawing.Size(Rescale(currentSize.Width), Rescale(currentSize.Height));
        }

        public int Scale(int n)
        {
            // Adds ±0.4995 and truncates, rounding to nearest with exact halves going toward zero:
            // factor 1.5 and n = 3 gives 4.5 + 0.4995 = 4.9995, truncated to 4.
            return (int)((_currentScaleFactor) * n + (n > 0 ? 0.4995f : -0.4995f));
        }

        public C1.Framework.Thickness Scale(C1.Framework.Thickness n)
        {
            return new C1.Framework.Thickness(Scale(n.Left), Scale(n.Top), Scale(n.Right), Scale(n.Bottom));
        }

        public System.Drawing.Size Scale(System.Drawing.Size n)
        {
            return new System.Drawing.Size(Scale(n.Width), Scale(n.Height));
        }
    }
}
