using System;
using System.ComponentModel;

namespace C1.Util.Licensing
{
	/// <summary>
	/// A product licence: who it is licensed to and its keys. The keys are issued and checked by the licensing
	/// runtime, which is not here: no licence is installed and every key is refused.
	/// </summary>
	internal class ProductLicense
	{
		string _runtimeKey;

		public string Key { get; set; }
		public string UserName { get; set; }
		public string CompanyName { get; set; }
		public string ProductCode { get; private set; }
		public bool IsExpired { get; set; }

		/// <summary>
		/// Setting a key validates it; a key that is not a valid product key throws.
		/// </summary>
		public string RuntimeKey
		{
			get { return _runtimeKey; }
			set { throw new LicenseException(typeof(ProductLicense), null, "The key is not a valid product key."); }
		}

		/// <summary>
		/// The licence installed for the type's product, or null.
		/// </summary>
		internal static ProductLicense GetInstalledLicense(Type type)
		{
			return null;
		}
	}
}
