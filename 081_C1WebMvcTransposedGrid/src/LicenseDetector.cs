using System.ComponentModel;
using System.ComponentModel.Design;

namespace C1.Web.Mvc.TransposedGrid
{
    /// <summary>
    /// Defines a <see cref="System.ComponentModel.LicenseProvider"/> class which pops a splash screen
    /// upon component creation in VS designer.
    /// </summary>
    /// <remarks>This class is internal and not intended for external usage.</remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
	[LicenseProvider]
	public sealed class LicenseDetector : C1.Util.Licensing.BaseLicenseDetector
	{
	}
}
