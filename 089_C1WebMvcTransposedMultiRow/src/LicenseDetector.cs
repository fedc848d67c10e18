using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using C1.Util.Licensing;
using System.Web.UI;

namespace C1.Web.Mvc.TransposedMultiRow
{
	/// <summary>
	/// Allows <see cref="TransposedMultiRow{T}"/> checking license to be registered.
	/// </summary>
	[LicenseProvider]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class LicenseDetector : BaseLicenseDetector
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseDetector" /> class.
		/// </summary>
		public LicenseDetector()
		{
		}
	}	
}
