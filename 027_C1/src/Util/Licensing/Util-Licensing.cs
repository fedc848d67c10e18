/*
 * Decides at run time whether a component may be used, then supplies product identity data to the
 * licence dialogs. ProviderInfo.Validate first walks the call stack through
 * C1AllowedCallerAttribute.IsAllowedAssembly. A frame whose assembly full name matches one of the
 * allowed patterns passes at once. Otherwise ValidateBetaLicense measures the days left until the
 * end date in C1BetaEndSpecificationAttribute and stores them, together with the licence data, in
 * static fields; the about box and beta dialog later read those fields. The product classes supply
 * fixed identity values. ValidProductCodes joins the codes from C1ProductInfoAttribute on this
 * assembly and falls back to the class's own C1Code.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using GrapeCity.Common;

namespace C1.Util.Licensing
{
	#region Control Attributes

	/// <summary>
	/// Pairs a product code with an id string; several may be applied to one assembly, and
	/// ValidProductCodes joins the codes of all of them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class C1ProductInfoAttribute : Attribute
	{
		private string _productCode;
		private string _productGUID;

		public C1ProductInfoAttribute(string productCode, string productGUID)
		{
			_productCode = productCode;
			_productGUID = productGUID;
		}

		public string ProductCode { get { return _productCode; } }
		public string ProductGUID { get { return _productGUID; } }

		public static C1ProductInfoAttribute[] GetProductInfoAttributes()
		{
			// Reads only this assembly's own assembly-level instances, not those of the caller or
			// of inherited types.
			return Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1ProductInfoAttribute), false) as C1ProductInfoAttribute[];
		}
	}
	#endregion

	/// <summary>
	/// Assembly-level list of caller patterns; AllowMultiple lets several instances add patterns,
	/// and IsAllowedAssembly merges all of them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal sealed class C1AllowedCallerAttribute : Attribute
	{
		/// <summary>
		/// Specifies a list of tokens of allowed callers of a component.
		/// </summary>
		/// <param name="tokens">A list of allowed caller patterns; each pattern holds ';'-separated parts that must occur in this order in the caller's assembly full name.</param>
		public C1AllowedCallerAttribute(params string[] tokens)
		{
			// The property is private, so only IsAllowedAssembly reads these patterns.
			AllowedAssemblies = tokens;
		}

		private string[] AllowedAssemblies
		{
			get;
			set;
		}




		/// <summary>
		/// Yields the full name of the assembly whose type reflects the frame's method, or null
		/// when the frame has no method or type, or when reflection throws.
		/// </summary>
		private static string GetStackframeAssemblyName(StackFrame sf)
		{
			string assemblyName = null;
			try
			{
				var method = sf.GetMethod();
				if (method != null)
				{
					var type = method.ReflectedType;
					if (type != null)
					{
						var assembly = type.Assembly;
						if (assembly != null)
						{
							assemblyName = assembly.FullName;
						}
					}
				}
			}
			catch
			{
				assemblyName = null;

			}
			return assemblyName;
		}


		internal static bool IsAllowedAssembly()
		{
			C1AllowedCallerAttribute[] callerInfos = null;
			try
			{
				// Any reflection error while reading the attributes is treated as having no
				// patterns, which leads to false.
				callerInfos = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1AllowedCallerAttribute), false) as C1AllowedCallerAttribute[];
			}
			catch
			{
				callerInfos = null;
			}

			if (callerInfos != null && callerInfos.Length > 0)
			{
				var allowedAssemblies = new List<string>();
				foreach (var callerInfo in callerInfos)
				{
					var tokens = callerInfo.AllowedAssemblies;
					if (tokens != null && tokens.Length > 0)
					{
						allowedAssemblies.AddRange(tokens);
					}
				}

				if (allowedAssemblies != null && allowedAssemblies.Count > 0)
				{
					string ourAssemblyName = Assembly.GetExecutingAssembly().FullName;
					int ourAssemblyPublicKeyTokenIndex = ourAssemblyName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
					// If this assembly's full name has no PublicKeyToken= part, no frame is
					// examined and the result is false.
					if (ourAssemblyPublicKeyTokenIndex > 0)
					{
						// compare tokens
						string shortOurAssemblyName = ourAssemblyName.Substring(ourAssemblyPublicKeyTokenIndex);

						// The trace starts at this method, so the first frames belong to this
						// assembly and are skipped by the check below.
						var stackTrace = new StackTrace();
						StackFrame[] sfs = stackTrace.GetFrames();
						if (sfs != null && sfs.Length > 0)
						{
							foreach (var sf in sfs)
							{
								string assemblyName = GetStackframeAssemblyName(sf);
								// Frames whose assembly cannot be determined are ignored rather
								// than rejected.
								if (assemblyName == ourAssemblyName || assemblyName == null)
								{
									continue;
								}
								int publicKeyTokenIndex = assemblyName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
								// Compares only the tail from "PublicKeyToken=" onward; a caller
								// with no token has no tail and never equals ours.
								string shortAssemblyName = publicKeyTokenIndex >= 0 ? assemblyName.Substring(publicKeyTokenIndex) : null;
								// compare tokens
								if (shortAssemblyName == shortOurAssemblyName)
								{
									continue;
								}
								// now check allowed assemblies
								foreach (var allowedAssembly in allowedAssemblies)
								{
									// Each pattern is split on ';', and its parts must occur in
									// that order in the caller's full name, with case ignored.
									string[] allowedAssemblyTokens = allowedAssembly.Split(';');
									if (allowedAssemblyTokens != null && allowedAssemblyTokens.Length > 0)
									{
										int startIndex = 0;
										foreach (string allowedAssemblyTokenl in allowedAssemblyTokens)
										{
											// Each search begins just past the previous match, so
											// "B;A" does not match a name in which A comes before
											// B.
											startIndex = assemblyName.IndexOf(allowedAssemblyTokenl, startIndex, StringComparison.OrdinalIgnoreCase);
											if (startIndex < 0)
											{
												// A missing part leaves startIndex at -1, which
												// fails the check below.
												break;
											}
											startIndex += allowedAssemblyTokenl.Length;
										}
										// Reaching here with startIndex non-negative means every
										// part was found in order.
										if (startIndex >= 0)
                                        {
											return true;
										}
									}
								}
							}
						}
					}
				}
			}
			// Reached when there are no attributes, no patterns, no token in this assembly's name,
			// or no frame that matches.
			return false;
		}
	}


	/// <summary>
	/// At most one per assembly; the DateTime constructor throws ArgumentOutOfRangeException for an
	/// impossible year, month and day combination.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class C1BetaEndSpecificationAttribute : Attribute
	{
		public C1BetaEndSpecificationAttribute(int endYear, int endMonth, int endDay)
		{
			DateTime dt = new DateTime(endYear, endMonth, endDay);
			EndDate = dt;
		}

		public DateTime EndDate { get; set; }
	}

	#region ** ProviderInfo class (C1-control side object)
	/// <summary>
	/// All state is static, so the days left, licence data and nag flag are shared by every caller
	/// in the process.
	/// </summary>
	internal class ProviderInfo
	{
		/// <summary>
		/// Set by each ValidateBetaLicense call; the beta dialog shows it.
		/// </summary>
		private static int _betaDaysLeft = 0;
		/// <summary>
		/// Last licence data built by ValidateBetaLicense; it stays null until the first validation
		/// that reaches the beta check.
		/// </summary>
		private static ILicenseData<C1Product> _gcLicenseInfo = null;

		/// <summary>
		/// Becomes true after the first nag attempt or the first ShouldNag marking, so both paths
		/// run at most once unless showing the dialog throws.
		/// </summary>
		private static bool _nagged;
		/// <summary>
		/// Identity passed to every dialog this class opens.
		/// </summary>
		private static C1Product _product = new C1WinformProduct();

		private const int betaWarningTrigger = 5; // warn user X days prior to the expiration date

        /// <summary>
        /// allowExceptions is not consulted; the call always allows the nag dialog.
        /// </summary>
        public ILicenseData<C1Product> GetLicense(Type type, object instance, bool allowExceptions)
		{
			return Validate(type, instance);
		}

		internal static ILicenseData<C1Product> Validate(Type type, object instance)
		{
			return Validate(type, instance, true);
		}
		/// <summary>
		/// An allowed caller gets fresh licence data built with the same arguments as the beta
		/// path, skipping the end-date check, the nag and the static updates.
		/// </summary>
		internal static ILicenseData<C1Product> Validate(Type type, object instance, bool showNagDialog)
		{
            if (C1AllowedCallerAttribute.IsAllowedAssembly())
                return new LicenseData<C1Product>(null, true, DateTime.MinValue);

			return ValidateBetaLicense(type, instance, showNagDialog);
		}

        [Obfuscation(Exclude = true)]
		internal static void ShowAboutBox(object instance)
		{
			// Shows nothing when no type in the instance's class chain comes from an assembly with
			// C1ProductInfoAttribute.
			Type c1Type = GetC1Type(instance);
			if (c1Type != null)
			{
				ShowAboutBox(c1Type, _gcLicenseInfo);
			}
		}

		private static void ShowAboutBox(Type type, ILicenseData<C1Product> licInfo)
		{
			// Before the first Validate there is no licence data yet: no licence is shown.
			ProviderInfo.ShowLicenseDialogCore(_product, licInfo != null ? licInfo.State : ActivationState.NoLicense, licInfo);
		}

		/// <summary>
		/// licInfo must be non-null, because its State is read before the dialog opens.
		/// </summary>
		internal static void ShowAboutBox(Type type, ILicenseData<C1Product> licInfo, bool designTime)
		{
			ProviderInfo.ShowLicenseDialogCore(_product, licInfo.State, licInfo);
		}

		/// <summary>
		/// Walks from the runtime type up the base chain and stops before object, returning the
		/// most derived type whose assembly carries the product attribute; instance must be
		/// non-null.
		/// </summary>
		internal static Type GetC1Type(object instance)
		{
			for (Type myType = instance.GetType(); myType != null && myType != typeof(object); myType = myType.BaseType)
			{
				if (IsC1Assembly(myType.Assembly))
					return myType;
			}
			return null;
		}

		/// <summary>
		/// Matches by simple type name only, so an attribute called C1ProductInfoAttribute from any
		/// namespace or assembly counts.
		/// </summary>
		private static bool IsC1Assembly(Assembly asm)
		{
			foreach (Object o in asm.GetCustomAttributes(false))
			{
				if (o.GetType().Name == "C1ProductInfoAttribute")
					return true;
			}
			return false;
		}

		/// <summary>
		/// Publishes this product's codes to C1GCLicenseManager before asking it for a runtime
		/// licence, then verifies the returned data only when there is any.
		/// </summary>
		private static ILicenseData<C1Product> CheckRunTimeLicense()
		{
			C1GCLicenseManager.ValidProductCodes = _product.ValidProductCodes;
			ILicenseData<C1Product> dt = C1GCLicenseManager.GetRuntimeLicense(_product);

			ActivationState state = ActivationState.NoLicense;
			string message = "";
			if (dt != null)
			{
				dt.VerifyLicense(out state, out message);
			}
			return dt;
		}

        /// <summary>
        /// Its arguments are not used; the dialog is built from the static _product, _gcLicenseInfo
        /// and _betaDaysLeft.
        /// </summary>
        protected static void ShowLicenseDialogCore(C1Product product, ActivationState state, ILicenseData<C1Product> licenseData)
		{
			ShowC1BetaLicenseDialogCore(_product, _gcLicenseInfo, _betaDaysLeft);
		}

        protected static void ShowC1BetaLicenseDialogCore(C1Product product, ILicenseData<C1Product> licenseData, int daysLeft)
		{
			var dialog = new C1BetaLicenseDialog<C1Product>(product, licenseData, daysLeft);
            // ShowDialog is modal, so the caller blocks until the dialog closes.
            dialog.ShowDialog();
        }

		#region ** Beta license checking

		/// <summary>
		/// Days left are the ceiling of EndDate minus today in days. For example, an end date 3
		/// days ahead gives 3 and still passes, while an end date of today gives 0 and throws after
		/// any nag. The nag runs before the expiry check, so an expired beta can still show the
		/// dialog first.
		/// </summary>
		internal static ILicenseData<C1Product> ValidateBetaLicense(Type type, object instance, bool showNagDialog)
		{
			LicenseData<C1Product> li = new LicenseData<C1Product>(null, true, DateTime.MinValue);

			// type's assembly must carry C1BetaEndSpecificationAttribute; otherwise the next line
			// fails when it reads EndDate.
			C1BetaEndSpecificationAttribute betaEndSpec = System.Attribute.GetCustomAttribute(type.Assembly, typeof(C1BetaEndSpecificationAttribute)) as C1BetaEndSpecificationAttribute;
			int daysLeft = (int)Math.Ceiling((betaEndSpec.EndDate - DateTime.Today).TotalDays);
			// Stored before the nag so that the dialog and later about boxes show the current
			// values.
			_betaDaysLeft = daysLeft;
			_gcLicenseInfo = li;

			// The nag is shown only on the first call, only when the caller asked for it, and only
			// in an interactive session.
			if (!_nagged & showNagDialog && Environment.UserInteractive)
			{
				try
				{
					// The flag is set before the modal dialog opens, so a re-entrant validation
					// during the dialog does not nag again; on failure the flag is reset and the
					// error is rethrown as UnauthorizedAccessException.
					_nagged = true;
					ShowBetaNag(type, li, daysLeft);
				}
				catch (Exception ex)
				{
					_nagged = false;
					throw new UnauthorizedAccessException("License Error", ex);
				}
			}

			// When no dialog was attempted, the returned data is marked with ShouldNag instead;
			// this happens once, because the flag is then set.
			if (!_nagged)
			{
				li.ShouldNag = true;
				_nagged = true;
			}
			if (daysLeft <= 0)
			{
				string msg = "The BETA test period for this assembly has ended.";
				throw new LicenseException(type, instance, msg);
			}
			return li;
		}

		internal static void ShowBetaNag(Type type, ILicenseData<C1Product> li, int daysLeft)
		{
			// Uses <=, so exactly 5 days left still shows the dialog, as does any zero or negative
			// count.
			if (daysLeft <= betaWarningTrigger)
			{
                ShowC1BetaLicenseDialogCore(_product, li, daysLeft);
			}
		}
		#endregion
	}
	#endregion
}

namespace GrapeCity.Common
{
	#region ** license object 
    /// <summary>
    /// The base product has an empty Guid and name; Version comes from the executing assembly's
    /// version, so every subclass reports the same version.
    /// </summary>
    internal class C1Product : Product
    {
        internal string _validProductCodes;
        public override Guid Guid
        {
            get { return Guid.Empty; }
        }

        public override string Name
        {
            get { return string.Empty; }
        }

        public override Version Version
        {
            get
                    {
                        return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                    }
        }

		public virtual string C1Code
		{
			get { return null; }
		}

		/// <summary>
		/// Built lazily: each C1ProductInfoAttribute code is followed by a comma, so codes "A" and
		/// "B" give "A,B,". With no attributes it falls back to C1Code, for example "S8" for
		/// C1WinformProduct. A null C1Code leaves the cache empty, so it is rebuilt on the next
		/// read. The setter replaces the cached value outright.
		/// </summary>
		internal string ValidProductCodes
		{
			get
			{
				if(_validProductCodes == null)
				{
					var productCodeAttributes = C1.Util.Licensing.C1ProductInfoAttribute.GetProductInfoAttributes();
                    foreach (var at in productCodeAttributes)
                    {
                        _validProductCodes += at.ProductCode + ",";
                    }
					if (_validProductCodes == null)
					{
						_validProductCodes = C1Code;
					}
				}
				return _validProductCodes;
            }
            set { _validProductCodes = value; }
		}
	}

    /// <summary>
    /// Each product class below only overrides its identity values; C1Code matters only when no
    /// C1ProductInfoAttribute supplies codes.
    /// </summary>
    internal class C1WPFProduct : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("c02c28b7-1c24-4109-8eb3-f99c3905f3f1"); }
        }
        public override String Name
        {
            get { return "VelteNor WPF Edition"; }
        }
        public override String C1Code
        {
            get { return "S6"; }
        }
    }

    internal class C1WinformProduct : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("da3d5d14-691f-4908-aa3c-fd3239734232"); }
        }
        public override String Name
        {
            get { return "VelteNor WinForms Edition"; }
        }
        public override String C1Code
        {
            get { return "S8"; }
        }
    }

    internal class C1SEProduct : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("331cf6cd-b73c-429f-ba79-fa2f85eebd68"); }
        }
        public override String Name
        {
            get { return "VelteNor Studio Enterprise"; }
        }
        public override String C1Code
        {
            // Two codes, comma-separated, in the same form ValidProductCodes builds from
            // attributes.
            get { return "SE,SU"; }
        }
    }

    internal class C1IOSProduct : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("c2e333e5-6dae-4aaf-8903-fa1dc779d32a"); }
        }
        public override String Name
        {
            get { return "VelteNor Xamarin.iOS Edition"; }
        }
        public override String C1Code
        {
            // Several products share the code XE and differ only in Guid and Name.
            get { return "XE"; }
        }
    }

    internal class C1AndroidProduct : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("18dbecd7-edc0-49d0-95d9-bdb9e5e4827f"); }
        }
        public override String Name
        {
            get { return "VelteNor Xamarin.Android Edition"; }
        }
        public override String C1Code
        {
            get { return "XE"; }
        }
    }

    internal class C1XamarinProduct : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("de2b5824-e24d-4e7f-86d1-a87c1729993c"); }
        }
        public override String Name
        {
            get { return "VelteNor Studio for Xamarin"; }
        }
        public override String C1Code
        {
            get { return "XE"; }
        }
    }

    internal class C1BlazorProduct : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("6631ee67-fec7-45b0-a771-4ec75cd748e3"); }
        }
        public override String Name
        {
            get { return "VelteNor Blazor Edition"; }
        }
        public override String C1Code
        {
            get { return "XE"; }
        }
    }

    internal class C1UWPProduct : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("9afa522c-ea0b-47fe-ae14-7d9225612767"); }
        }
        public override String Name
        {
            get { return "VelteNor UWP Edition"; }
        }
        public override String C1Code
        {
            // One of the two codes in this group used by no other product.
            get { return "AJ"; }
        }
    }

    internal class C1AspNetProduct : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("839e1737-f256-46ea-b391-50da451c13a4"); }
        }
        public override String Name
        {
            get { return "VelteNor ASP.NET MVC Edition"; }
        }
        public override String C1Code
        {
            get { return "AH"; }
        }
    }

    #region Japanese products
    /// <summary>
    /// Each JP class reuses the C1Code of its counterpart above, with a different Guid and Name.
    /// </summary>
    internal class C1WPFProductJP : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("4327EAF8-AA02-40A6-B9F6-3D007C039055"); }
        }
        public override String Name
        {
            get { return "VelteNor for WPF JP"; }
        }
        public override String C1Code
        {
            get { return "S6"; }
        }
    }

    internal class C1WinformProductJP : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("1E2DD705-CD7C-42CE-8098-C4717DF794B1"); }
        }
        public override String Name
        {
            get { return "VelteNor for WinForms JP"; }
        }
        public override String C1Code
        {
            get { return "S8"; }
        }
    }

    internal class C1SEProductJP : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("154B86E3-6B5B-4B2E-ACDC-91D24D249879"); }
        }
        public override String Name
        {
            get { return "VelteNor Enterprise JP"; }
        }
        public override String C1Code
        {
            // Carries the same two codes as C1SEProduct.
            get { return "SE,SU"; }
        }
    }

    internal class C1IOSProductJP : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("C617BC79-C041-4111-B472-AD2C5A5AD5F2"); }
        }
        public override String Name
        {
            get { return "VelteNor for Xamarin.iOS JP"; }
        }
        public override String C1Code
        {
            get { return "XE"; }
        }
    }

    internal class C1AndroidProductJP : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("326784EA-3999-4598-9A3A-BD36CA1142FE"); }
        }
        public override String Name
        {
            get { return "VelteNor for Xamarin.Android JP"; }
        }
        public override String C1Code
        {
            get { return "XE"; }
        }
    }

    internal class C1XamarinProductJP : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("EB58417C-27BB-4F62-ACFA-4D36582D2D0C"); }
        }
        public override String Name
        {
            get { return "VelteNor for Xamarin JP"; }
        }
        public override String C1Code
        {
            get { return "XE"; }
        }
    }

    internal class C1BlazorProductJP : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("24D9C311-5D6C-4BA1-81E7-7F86B9495596"); }
        }
        public override String Name
        {
            get { return "VelteNor for Blazor JP"; }
        }
        public override String C1Code
        {
            // Same XE code as the other products in its family.
            get { return "XE"; }
        }
    }
    #endregion
    #endregion
}
