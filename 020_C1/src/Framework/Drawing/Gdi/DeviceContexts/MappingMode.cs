/*
 * Mapping modes numbered 1 to 8 but declared in descending order; zero names no member.
 */
namespace C1.Framework.Drawing.Gdi.DeviceContexts
{
    public enum MappingMode
    {
        Anisotropic = 8,
        Isotropic = 7,
        Twips = 6,
        HiEnglish = 5,
        LoEnglish = 4,
        HiMetric = 3,
        LoMetric = 2,
        Text = 1,
    }
}
