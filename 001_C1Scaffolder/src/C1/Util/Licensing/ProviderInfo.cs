using System.Reflection;
using Microsoft.Win32;
using SmartAssembly.Attributes;
using System;
using System.Windows.Forms;
using System.IO;
//PRQA S ### header
using System.Security.Cryptography.X509Certificates;
using System.ComponentModel;
using System.Text;
using System.Security;
//PRQA E ###

namespace C1.Util.Licensing {
	// This class provides access to the licensing scheme. It is a simple scheme that validates the assembly name
	// and that all local licenses are installed properly.
	[DoNotObfuscateType]
	internal class ProviderInfo : LicenseProvider {
		public ProviderInfo() {}

		private static bool _nagged;
		private static string _gcLicenseKey;
		private static LicenseInfo _gcLicenseInfo;

		// Proccess the license - validate first, then throw up a MsgBox if invalid.
		public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
            //PRQA S 3695 L1
            return Validate(type, instance);
		}

		// Ordinate methods.
		internal static LicenseInfo Validate(Type type, object instance) {
			return Validate(type, instance, true);
		}
		internal static LicenseInfo Validate(Type type, object instance, bool showNagDialog) {
			return Validate(type, instance, showNagDialog, true);
		}

		internal static LicenseInfo Validate(Type type, object instance, bool showNagDialog, bool useAppDomainTest) {
			
            if(C1AllowedCallerAttribute.IsAllowedAssembly())
				return new LicenseInfo(type, LicenseStatus.Valid);

			LicenseContext context = LicenseManager.CurrentContext;
			string m_runtimeKey = null;
			bool isDesignTime;
            
			// look for a license from the web license provider
            var licProvider = new GrapeCity.Common.C1GCWebLicenseProvider(type);
            // A non-null key makes newLicenseStatus substitute _gcLicenseInfo if the web provider
            // opens the about box during GetLicense. It is cleared right after so later about
            // boxes are not affected.
            _gcLicenseKey = string.Empty;
            licProvider.SetAboutBox(() => ShowAboutBox(type, null));
            License license = licProvider.GetLicense(LicenseManager.CurrentContext, type, instance, false);
            _gcLicenseKey = null;
			if (license != null)
			{
				//PRQA S 4657 L1
				m_runtimeKey = license.LicenseKey;
				//PRQA E 4657 L1
				if (m_runtimeKey.StartsWith("Product License, Activated", StringComparison.Ordinal))
				{
				    _gcLicenseKey = m_runtimeKey;
					// An activated product license returns at once and skips all local and runtime
					// checks.
					_gcLicenseInfo = new LicenseInfo(type, LicenseStatus.Valid, new ProductLicense
					{ UserName = string.Empty, CompanyName = licProvider.GetLicensedProduct()?.Name });
					return _gcLicenseInfo;
				}
				if (m_runtimeKey.StartsWith("Trial License", StringComparison.Ordinal)) 
				{
					// An expired trial is Unlicensed without a stop. A running trial is Valid with
					// a stop, so it still reaches the nag and expiry logic below. The days-left
					// setter turns 0 into -1.
					if (m_runtimeKey.Contains("Expired")) 
						_gcLicenseInfo = new LicenseInfo(type, LicenseStatus.Unlicensed, new ProductLicense()) { EvaluationDaysLeft = licProvider.GetTrialDaysRemaining(), GetStop = false };
					else
						_gcLicenseInfo = new LicenseInfo(type, LicenseStatus.Valid, new ProductLicense { UserName = string.Empty, CompanyName = m_runtimeKey }) { EvaluationDaysLeft = licProvider.GetTrialDaysRemaining(), GetStop = true };
				}
			}

			// IsDesignTime reads this flag. Passing false skips the IDE app domain manager probe.
			_skipDomainManagerTest = !useAppDomainTest;

			isDesignTime = IsDesignTime(context);

			LicenseInfo status = isDesignTime ?
				ValidateDesigntime(type, context) : ValidateRuntime(type, context);

			if (!status.IsValid) {
				// Design time was detected from the domain manager while the context reports
				// Runtime. Mark as nagged so the runtime pass does not show a second dialog.
				if (isDesignTime && context.UsageMode == LicenseUsageMode.Runtime) _nagged = true; // if so, don't nag later.
				//Try to show only one lic expired msg when control is used at runtime-in-design or runtime-in-cd
				if (!isDesignTime && IsLocalHost(instance)) {
					_nagged = true;
					status.IsLocalHost = true;
				} else {
					// also don't nag IF there's a runtime registry setting 
					if (!isDesignTime && !_nagged) {
						try {
							const string KEYPATH = @"Software\VelteNor\RuntimeLicenseCheck";
                            //PRQA S 4039 L1
                            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(KEYPATH, false)) {
							//PRQA E 4039 L1
								if (rk != null) { // well its not null then don't nag
									// first validate the existing credentials
									LicenseInfo info = ValidateDesigntime(type, context);
									if (info.IsValid) _nagged = true;
								}
							}
						} catch { }
					}
				}
			}

			// Only a valid local license returns here. A valid web trial still goes on to the nag
			// logic.
			if (status.IsValid) return status;

			// fall back to the trial license of the web license provider
			if (!status.IsValid && !string.IsNullOrEmpty(m_runtimeKey) && m_runtimeKey.StartsWith("Trial License", StringComparison.Ordinal)) {
				_gcLicenseKey = m_runtimeKey; //PRQA S 3950 1
				// The web trial info replaces the local result, so GetStop and EvaluationDaysLeft
				// below come from the web provider.
				status = _gcLicenseInfo;
			}

			// Reached for any invalid status, and also for a valid web trial, because the web key
			// is non-empty.
			if (!status.IsValid || !string.IsNullOrEmpty(m_runtimeKey)) {
				if (!_nagged) {

					if (showNagDialog && System.Environment.UserInteractive) {
						try {
							// Set before the dialog so a re-entrant Validate does not open a
							// second one. It is cleared again if the dialog throws.
							_nagged = true;
							Nag(type, status, isDesignTime);
						}
						catch (Exception ex) {
							// Only a license exception from a stopping license propagates. Any
							// other failure falls through to the ShouldNag path.
							if (status.GetStop && ex is System.ComponentModel.LicenseException) {
								_nagged = false;
								throw ex;
							}
							_nagged = false;
						}
					}
					// No dialog was shown, either because it is suppressed or non-interactive or
					// because it failed. The caller is told to nag through ShouldNag instead.
					if (!_nagged) {
						status.ShouldNag = true;
						_nagged = true;
						if (isDesignTime && ((status.EvaluationDaysLeft < 0) || status.GetStop)) {
							if (status.GetStop) status.SaveEvalRuntimeLicense(type);
						}

						// At runtime an expired stopping trial refuses use even without a dialog.
						if (!isDesignTime && (status.EvaluationDaysLeft < 0 && status.GetStop))
							throw new System.ComponentModel.LicenseException(status.Type);
					}

				} else if ((status.EvaluationDaysLeft < 0) || status.GetStop) {

					// A local eval key is saved only when no web license key is in play.
					if (isDesignTime && status.GetStop && string.IsNullOrEmpty(_gcLicenseKey))
						status.SaveEvalRuntimeLicense(type); // save it for next time around

					// After the first nag in this process, later validations throw without showing
					// a dialog.
					if ((status.EvaluationDaysLeft < 0 && status.GetStop) )
						throw new System.ComponentModel.LicenseException(status.Type);
                }
            }

			return status;
		}

		internal static void _doBreak() { //PRQA S 1503, 1505
			return;
		} //PRQA S 1503, 1505

		internal static void Nag(Type type, LicenseInfo li, bool designTime) {
			int left = li.EvaluationDaysLeft;
			// Stopping trials with 5 or fewer days left nag on every call. Other licenses skip the
			// daily check only once days left reach 0 or below.
			int threshold = li.GetStop ? 5 : 0;

			// figure out if we already nagged today for this license
			PersistentNagFlag nf = new PersistentNagFlag(type);
			if (left > threshold) { // PRQA S 3415
				if (nf.AlreadyNaggedToday()) return;
			}

			ShowAboutBox(type, li, designTime);

			// raise a license exception after dialog dismissed IF an expired trial
			if (li != null && !li.IsValid && li.GetStop) {
				// An expired stopping trial is saved as a backdated eval key first, so runtime
				// also sees it as expired, and then refused.
				if (designTime) {
					li.SaveEvalRuntimeLicense(type);
					if (li.IsExpired || (li.EvaluationDaysLeft <= 0)) throw new System.ComponentModel.LicenseException(li.Type);
				} else if (li.EvaluationDaysLeft <= 0) {
					throw new LicenseException(li.Type); 
				}
			}

			// The daily flag is only recorded at design time, so runtime nags are not throttled
			// across runs.
			if (designTime) {
				// remember that we nagged today (to reduce annoyance)
				nf.SetNagFlag();
			}
		}

		#region Runtime license validation

		/// <summary>
		/// Validates a key handed in by a C1 assembly. It is valid only if the key's product code
		/// matches a C1ProductInfoAttribute on the type's assembly. Any exception while decoding
		/// the key means unlicensed.
		/// </summary>
		internal static LicenseInfo Validate(Type type, object instance, Assembly callingAsm, 
			string runtimeKey) {

			// this should be a C1 component (i.e. one with 
			// product info attributes)	
			if (!IsC1Assembly(callingAsm))
				return new LicenseInfo(type, LicenseStatus.Unlicensed);

			// validate passed info
			try 
			{
				ProductLicense li = new ProductLicense();
				li.RuntimeKey = runtimeKey;

				// make sure product code matches
				Assembly asm = type.Assembly;
				object[] attrs = asm.GetCustomAttributes(typeof(C1ProductInfoAttribute), true);
				foreach (C1ProductInfoAttribute pia in attrs) {
					if (pia.ProductCode == li.ProductCode) {
						return new LicenseInfo(type, LicenseStatus.Valid, li);
					}
				}
			} 
			catch 
			{}

			// otherwise object is unlicensed
			return new LicenseInfo(type, LicenseStatus.Unlicensed);
		}

		/// <summary>
		/// Uses the installed license. When a context is given, the valid key is stored in it so it
		/// is embedded for runtime.
		/// </summary>
		internal static LicenseInfo ValidateDesigntime(Type type, LicenseContext context) {
			ProductLicense li = ProductLicense.GetInstalledLicense(type);

			if (li == null)
				return new LicenseInfo(type, LicenseStatus.Unlicensed);
			if (li.IsExpired)
				return new LicenseInfo(type, LicenseStatus.Expired, li);

			// save license
			if (context != null)
				context.SetSavedLicenseKey(type, li.RuntimeKey);

			// return valid license
			return new LicenseInfo(type, LicenseStatus.Valid, li);
		}

		internal static LicenseInfo ValidateRuntime(Type type, LicenseContext context) 
		{
            // try to get stored license
            Assembly entryAsm = Assembly.GetEntryAssembly();
            // The entry assembly's embedded licenses are tried first.
            string runtimeKey = SafeLicenseContext.GetSavedLicenseKey(context, type, entryAsm);

            // try to get license from other assemblies in the appdomain
            // this is a work-around for the fact that LicenseManager.CurrentContext
            // doesn't find the stored keys when the app exe has other entry
            // points (for example in Excel after setting vstarget)
	    if (runtimeKey == null) 
		{
			Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
			// Reversed so the most recently loaded assemblies are searched first. Dynamic
			// assemblies have no manifest license resources and are skipped.
			Array.Reverse(asms);
			foreach (Assembly asm in asms) 
			{
				if (!IsDynamicAssembly(asm)) 
				{
					runtimeKey = SafeLicenseContext.GetSavedLicenseKey(context, type, asm);
					if (runtimeKey != null)
						break;
				}
			}
		}

			// no runtime license, return unlicensed
		    if(runtimeKey == null) 
			{
		        LicenseInfo liNoEval = new LicenseInfo(type, LicenseStatus.Unlicensed);

		        if(entryAsm != null) 
				{
  					try 
					{
						if(entryAsm.Location != null && File.Exists(entryAsm.Location)) 
						{
							// With no key at all, the trial clock runs from the entry executable's
							// last write time. Duration counts a future timestamp as elapsed too.
							// For example, written 40 days ago gives 40 elapsed, -10 days left,
							// and a stop.
							DateTime fileTime = File.GetLastWriteTimeUtc(entryAsm.Location);

							DateTime nowTime = DateTime.UtcNow;

							TimeSpan t = nowTime.Subtract(fileTime).Duration();

							liNoEval.evalDaysElapsed = t.Days;
							if (liNoEval.EvaluationDaysLeft < 0) {
								liNoEval.GetStop = true;
							}

						}
					} catch {}
				}
				return liNoEval;
			}

			// try to validate runtime license
			try 
			{
				ProductLicense li = new ProductLicense();
				li.RuntimeKey = runtimeKey;
				// If the key is not a valid product key, the setter throws and the key is tried as
				// a saved eval key below.
				return new LicenseInfo(type, LicenseStatus.Valid, li);
			}
			catch 
			{}

			// if unexpired trial, find the expiration date...
			LicenseInfo lie = new LicenseInfo(type, LicenseStatus.Unlicensed);
			// Eval keys are this ToString() followed by a number, as written by
			// SaveEvalRuntimeLicense. If the number is unparsable, elapsed stays at
			// Int32.MaxValue, so days left is negative.
			if (runtimeKey.StartsWith(lie.ToString())) 
			{
				lie.GetStop = true;
				lie.evalDaysElapsed = Int32.MaxValue;
				string hashStr = runtimeKey.Substring(lie.ToString().Length);
				long hashVal = 0;				
				if (long.TryParse(hashStr, out hashVal)) {
					DateTime expiration = DateTime.FromBinary(hashVal); 

					DateTime now = DateTime.UtcNow;
					TimeSpan t = now.Subtract(expiration);

					lie.evalDaysElapsed = t.Duration().Days;
				}
			}
			return lie;
		}
		#endregion

		#region License helper methods

		private static LicenseInfo newLicenseStatus(LicenseInfo licInfo, string licenseKey) {
			// A null info plus a non-null key, even an empty one, means the web license info is
			// shown.
			if (licInfo == null && licenseKey != null) licInfo = _gcLicenseInfo;
			return licInfo;
		}

		// This method may be called via reflection to show the 
		// C1 "about box". This works whether or not the control is licensed.
		//PRQA S 3417 1
        [DoNotObfuscate]
        [Obfuscation(Exclude = true)]
		internal static void ShowAboutBox(object instance) 
		{
			Type type = GetC1Type(instance);
			LicenseInfo li = null;
			if(_gcLicenseInfo == null)
			{
				li = Validate(type, instance);
				// Only a license without a user name is passed on to the about box. A named
				// license is dropped, and the box gets null.
				if(null == li.License || !String.IsNullOrEmpty(li.License.UserName))
					li = null;
			}
			if (type != null) ShowAboutBox(type, li);
		}

		private static void ShowAboutBox(Type type, LicenseInfo licInfo) {
			licInfo = newLicenseStatus(licInfo, _gcLicenseKey);
			using (var form = new AboutForm(type, licInfo)) {
				form.ShowDialog();
			}
		}

		internal static void ShowAboutBox(Type type, LicenseInfo licInfo, bool designTime) {
			licInfo = newLicenseStatus(licInfo, _gcLicenseKey);
			using (var form = new AboutForm(type, licInfo, designTime)) {
				form.ShowDialog();
			}
		}

		// Search for the first C1 type in the object's inheritance hierarchy.
		// This could be the instance's type if it is in a C1 assembly, or 
		// one of its base types.
		internal static Type GetC1Type(object instance) {
			// Walks base types and stops before object. Returns null when no type in the chain
			// comes from a C1 assembly.
			for (Type type = instance.GetType(); type != null && type != typeof(object); type = type.BaseType) {
				if (IsC1Assembly(type.Assembly))
					return type;
			}
			return null;
		}

		// See if an assembly is a C1 assembly that we support.
		private static bool IsC1Assembly(Assembly asm) {
			// Matched by name rather than type, so the attribute is recognized even when it is
			// defined in another assembly.
			foreach (Attribute a in asm.GetCustomAttributes(false))
				if (a.GetType().Name == "C1ProductInfoAttribute")
					return true;
			return false;
		}

		// If the object specifies a path starting with http://localhost, return true.
		private static bool IsLocalHost(object obj) {
			try {
				// walk the property chain solving for the value(s) we're interested in
				const BindingFlags F = BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.Instance;
				const string PROPERTY_CHAIN = "Context.Request.Url";
				string[] pp = PROPERTY_CHAIN.Split(new char[]{'.'});
				foreach (string p in pp) {
					// A missing property leaves the current object unchanged, and the next name in
					// the chain is tried on it.
					if (obj == null) break;
					PropertyInfo pi = obj.GetType().GetProperty(p, F);
					if (pi != null) {
						obj = pi.GetValue(obj, null);
					}
				}

				// all done?
				if (obj != null) {
					// Only localhost URLs count. Any reflection or ToString failure gives false.
					string path = obj.ToString();
					return path.StartsWith("http://localhost", StringComparison.OrdinalIgnoreCase) ||
						path.StartsWith("https://localhost", StringComparison.OrdinalIgnoreCase);	
				}
			} catch { }
			return false;
		}

		private static bool IsDesignTime(LicenseContext context) {
			if (context.UsageMode == LicenseUsageMode.Designtime)
				return true;

			// CLR 2.0 is sometimes in designtime without setting the context's usagemode.
			// In this case, see if we're being hosted by the IDE's app domain manager.
			if (!_skipDomainManagerTest) {
				try {
					return IsMsIdeDomainManager(); //PRQA S 3773, 3774, 2173, 2175
				} catch {
					_skipDomainManagerTest = true;
				}
			}
			return false;
		}
		private static bool _skipDomainManagerTest;

		//PRQA S 1532 1
		private static bool IsMsIdeDomainManager() { 
			// Visual Studio and Blend designer hosts are recognized by the type name of the domain
			// manager.
			if (Environment.Version.Major >= 2) {
				AppDomainManager adm = AppDomain.CurrentDomain.DomainManager;
				if (adm != null) {
					string tname = adm.ToString();
					return tname.StartsWith("Microsoft.VisualStudio.") && tname.EndsWith(".VsAppDomainManager") ||
						tname == "Microsoft.Expression.DesignHost.Isolation.Primitives.ProcessAppDomainManager";
				}
			}
			return false;
		}

		internal static bool IsDynamicAssembly(Assembly asm) {
			// The second check catches runtime builder types that are not AssemblyBuilder
			// subclasses.
			if (asm is System.Reflection.Emit.AssemblyBuilder) return true;
			if (asm.GetType().FullName == "System.Reflection.Emit.InternalAssemblyBuilder") return true;
			return false;
		}

		private static int ComputeHash(string strval) {
			// A null or empty string hashes to 0.
			if (string.IsNullOrEmpty(strval)) return 0;
			return ComputeHash(System.Text.Encoding.UTF8.GetBytes(strval));
		}
		private static int ComputeHash(byte[] val) {
			// Arithmetic wraps in unchecked uint, and the result is reinterpreted as a signed int.
			uint hash = 0;
            //PRQA S 3006 L1
			foreach (byte b in val) {
				hash += (uint)b;
				hash += (hash << 10);
				hash ^= (hash >> 6);
			} 
			//PRQA E 3006 L1
			hash += (hash << 3);
			hash ^= (hash << 11);
			hash += (hash << 15);
			return (int)hash;
		}
		#endregion

		#region class PersistentNagFlag

		// this class persists a flag marking that we already nag'd the user today
		private class PersistentNagFlag {
			private const string usageKey = @"Software\VelteNor\UsageData";
			private bool internPersisted;
			private bool registryPersisted;
			private string entry;
			private string value;
			private string intern;

			internal PersistentNagFlag(Type type, string unique = null) {
				// The entry name is stable per type. The value changes every calendar day, so a
				// stored value matches only on the day it was written.
				entry = ComputeHash("nag_" + type.AssemblyQualifiedName + (unique != null ? unique : "")).ToString(); //PRQA S 3385, 3441
				value = ComputeHash(DateTime.Today.ToBinary().ToString()).ToString();
				intern = entry + value;
			}

			internal bool AlreadyNaggedToday() {
				bool persisted = false;
				try {
					// An interned string acts as an in-process "nagged today" marker. The registry
					// is only checked when the marker is absent.
					persisted = internPersisted = !string.IsNullOrEmpty(string.IsInterned(intern));
					if (!persisted) {
                        //PRQA S 4039 2
                        using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(usageKey, false)) {
							if (rk != null) {
								var s = rk.GetValue(entry) as string;
								persisted = s == value;
								registryPersisted = persisted;
							}
						}
					}
				} catch {}
				return persisted;
			}

			internal void SetNagFlag() {
				// Writes the marker and the registry only when they were not found already. The
				// registry value is rewritten only if it differs.
				if (!internPersisted) {
					//PRQA S 3940 L1
					string.Intern(intern);
					//PRQA E 3940 L1
					if (!registryPersisted) {
						try {
							using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(usageKey)) {
								if (rk.GetValue(entry) as string != value) {
									rk.SetValue(entry, value);
								}
								registryPersisted = true;
							}
						} catch { }
					}
				}
			}
		}
		#endregion
	}
}
