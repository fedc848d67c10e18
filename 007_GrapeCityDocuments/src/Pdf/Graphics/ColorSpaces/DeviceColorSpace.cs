// https://www.adobe.com/content/dam/acom/en/devnet/pdf/PDF32000_2008.pdf
// Section 8.6.4 Device Colour Spaces

using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Parser;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    internal abstract class DeviceColorSpace : ColorSpace
    {
        public abstract string Name { get; }

        /// <summary>
        /// Maps a sample through Dmin + sample * Koef, scales it to 0..255 and rounds it, but does
        /// not clamp the result, which comes back as a float. With Dmin 0 and Koef 1/255, sample
        /// 128 gives 128.
        /// </summary>
        protected static float GetColorComponent(int imageColorComponent, ImageDecoder.ColorComponentDecode decode)
        {
            return (int)Math.Round((double)((decode.Dmin + imageColorComponent * decode.Koef) * 255));
        }

        public override string ToString()
        {
            return Name;
        }

        public static DeviceColorSpace GetByName(string name)
        {
            // Compares the name with the Name of each of the three singletons; any other name,
            // including null, gives null.
            if (name == DeviceGray.Instance.Name)
                return DeviceGray.Instance;
            if (name == DeviceRGB.Instance.Name)
                return DeviceRGB.Instance;
            if (name == DeviceCMYK.Instance.Name)
                return DeviceCMYK.Instance;
            return null;
        }
    }
}
