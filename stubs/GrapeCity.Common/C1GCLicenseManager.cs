// Stand-in for the licence server of the GrapeCity licensing runtime (C1GCLicenseManager), which no folder holds
// and which cannot be had: it always refuses, every runtime licence it hands out is in the NoLicense state.
// Compiled into C1.Win (003_C1/C1.Win.csproj) beside the licensing types it returns.
namespace GrapeCity.Common
{
	/// <summary>
	/// The licence manager the licence check asks for runtime licences. This stand-in holds no licences.
	/// </summary>
	internal static class C1GCLicenseManager
	{
		/// <summary>Gets or sets the product codes a licence must be for ("S8," and the like).</summary>
		public static string ValidProductCodes { get; set; }

		/// <summary>
		/// Gets the runtime licence of a product: always one in the NoLicense state.
		/// </summary>
		public static ILicenseData<T> GetRuntimeLicense<T>(T product) where T : Product, new()
		{
			return new LicenseData<T>(product, true, System.DateTime.MinValue) { State = ActivationState.NoLicense };
		}
	}
}
