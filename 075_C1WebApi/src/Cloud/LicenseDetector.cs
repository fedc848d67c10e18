using C1.Util.Licensing;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace C1.Web.Api.Cloud
{
    /// <summary>
    /// <para>This class is intended for internal use, it loads the compiled license resource of this assembly.</para>
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [LicenseProvider]
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveDefaultConstructors")]
    [SuppressMessage("Microsoft.Maintainability", "CA1049:TypesThatOwnNativeResourcesShouldBeDisposable")]
    public sealed class LicenseDetector : BaseLicenseDetector
    {
        /// <summary>
        /// <para>Creates an instance of LicenseDetector.</para>
        /// </summary>
        public LicenseDetector()
            : base() { }
    }
}
