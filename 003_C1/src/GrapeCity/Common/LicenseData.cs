using System;

namespace GrapeCity.Common
{
	/// <summary>
	/// The licence state of a product as a licence check hands it to the control: the state, the
	/// licence's texts and keys, and whether the user is still to be reminded (nagged).
	/// </summary>
	internal class LicenseData<T> : ILicenseData<T> where T : Product, new()
	{
		private T _product;

		/// <summary>
		/// Initializes the licence data of a product.
		/// </summary>
		/// <param name="product">The product; null for the product type's own instance.</param>
		/// <param name="isRuntime">Whether the licence is checked at run time (not in a designer).</param>
		/// <param name="baseDate">The date the licence period counts from; <see cref="DateTime.MinValue"/> for none.</param>
		public LicenseData(T product, bool isRuntime, DateTime baseDate)
		{
			_product = product;
			IsRuntime = isRuntime;
			BaseDate = baseDate;
			State = ActivationState.NoLicense;
		}

		public T Product
		{
			get { return _product ?? (_product = new T()); }
		}

		public ActivationState State { get; set; }
		public string LicenseText { get; set; }
		public bool Trial { get; set; }
		public string Edition { get; set; }
		public string Features { get; set; }
		public string Domains { get; set; }
		public string SerialKey { get; set; }
		public string MachineName { get; set; }
		public bool IsRuntime { get; private set; }
		public bool ShouldNag { get; set; }
		public DateTime BaseDate { get; private set; }

		/// <summary>Gets whether the state is an activated one (product or trial).</summary>
		public bool IsValid
		{
			get { return State == ActivationState.ProductActivated || State == ActivationState.TrialActivated; }
		}

		/// <summary>Gets the days from today to <see cref="BaseDate"/>; 0 when there is no date.</summary>
		public int GetLeftDays()
		{
			return BaseDate == DateTime.MinValue ? 0 : (int)Math.Ceiling((BaseDate - DateTime.Today).TotalDays);
		}

		/// <summary>Gives the state and the licence text.</summary>
		public void VerifyLicense(out ActivationState state, out string licenseText)
		{
			state = State;
			licenseText = LicenseText;
		}
	}
}
