// Stand-in for C1.Util.Licensing's BaseLicenseDetector: looks for a licence compiled into the detector's assembly.
using System.ComponentModel;
using System.Linq;

namespace C1.Util.Licensing
{
    /// <summary>
    /// Base of a control assembly's LicenseDetector: it looks for the licence compiled into the
    /// detector's assembly. None is compiled in here, so it answers unlicensed.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class BaseLicenseDetector
    {
        /// <summary>
        /// Gets whether the detector's assembly carries a compiled licence.
        /// </summary>
        public bool IsLicensed
        {
            get { return GetType().Assembly.GetManifestResourceNames().Any(n => n.EndsWith(".licenses")); }
        }
    }
}
