/*
 * Defines the license activation states and the read-only view of one license for product type T,
 * which must derive from Product and have a parameterless constructor.
 */
using System;

namespace GrapeCity.Common
{
	internal enum ActivationState
	{
		NoLicense,

		InvalidLicense,

		ProductActivated,

		ProductExpired,

		TrialActivated,

		TrialExpired
	}

	internal interface ILicenseData<out T> where T : Product, new()
	{
		T Product { get; }
		ActivationState State { get; }
		string LicenseText { get; }
		bool Trial { get; }
		string Edition { get; }
		string Features { get; }
		string Domains { get; }
		string SerialKey { get; }
		string MachineName { get; }
		bool IsRuntime { get; }
		/// <summary>
		/// ShouldNag is the only settable member here.
		/// </summary>
		bool ShouldNag { get; set; }
		bool IsValid { get; }
		DateTime BaseDate { get; }

		int GetLeftDays();
		/// <summary>
		/// Reports both the state and the license text through out parameters.
		/// </summary>
		void VerifyLicense(out ActivationState state, out string licenseText);
	}
}
