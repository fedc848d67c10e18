/*
 * Holds the outcome of validating a licensed type and works out how far into the evaluation period
 * it is. EvaluationDaysElapsed reads install dates for the type's product attributes through
 * DTStorage, falls back to a per-type value under a current-user registry key, and caches the
 * count in evalDaysElapsed. EvaluationDaysLeft subtracts that count from EVAL_DURATION once and
 * then keeps the result unless it is set directly. SaveEvalRuntimeLicense writes a time-stamped
 * key into the current LicenseContext, which ValidateRuntime later reads back.
 */
using System;
using System.Xml.XPath;

using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;


using C1.Util.Licensing;
using SmartAssembly.Attributes;
using Microsoft.Win32;

namespace C1.Util.Licensing
{
	internal class LicenseInfo : License 
	{
		/// <summary>
		/// Trial length in days; EvaluationDaysLeft is this minus the elapsed days, so 12 elapsed
		/// days leave 18.
		/// </summary>
		internal const int EVAL_DURATION = 30;

		//cache the current timestamp and compare.
		internal int evalDaysElapsed = int.MaxValue;

		/// <summary>
		/// Three states: -1 means not yet decided, 0 false and 1 true. Only 1 reads as true, and -1
		/// lets EvaluationDaysElapsed run its product-attribute lookup.
		/// </summary>
		private int getStop = -1;
        internal bool GetStop
        {
            //PRQA S 3003, 3400 2
            get { return (getStop > 0); }
            set { getStop = (value == true ? 1 : 0); }
        }

        // support manual override of evaluation remaining.
        private int _explicitEvalDaysLeft = Int32.MinValue;

        public override void Dispose() {}

        public override string LicenseKey
        {
            get
            {
                // Null when no ProductLicense was attached, as for the unlicensed results built
                // with the two-argument constructor.
                if (License == null) return null;
                return License.Key;
            }
        }

        internal LicenseInfo(Type type, LicenseStatus licenseStatus, ProductLicense license)
        {
            Type = type;
            LicenseStatus = licenseStatus;
            License = license;
        }

        internal LicenseInfo(Type type, LicenseStatus licenseStatus)
            : this(type, licenseStatus, null)
        { }

        internal LicenseStatus LicenseStatus { get; set; }
        internal ProductLicense License { get; set; }
        internal Type Type { get; set; }

        /// <summary>
        /// Valid licenses report -1. Otherwise a call with GetStop unset or true computes the count
        /// and caches it. A call with GetStop explicitly false goes straight to the registry
        /// lookup.
        /// </summary>
        internal int EvaluationDaysElapsed
        {
            get
            {
                //PRQA S 3315 2
                //PRQA S 3012 L1 ###
                if (LicenseStatus == LicenseStatus.Valid) return -1;

                bool bCached = GetStop;
                DateTime current = DateTime.Today;
                DateTime first = DateTime.MinValue;

                // only bother to check once
                if (bCached || getStop < 0)
                {
					// A value below int.MaxValue means an earlier call, or ValidateRuntime,
					// already stored the count.
					if (int.MaxValue > evalDaysElapsed) return evalDaysElapsed;
                    GetStop = false;

                    // try to find our packages
                    first = DateTime.MinValue;
                    bool found_today = false;
                    string time_product = null;
                    //PRQA S 4657 2
                    // get all unlocking licenses
                    C1ProductInfoAttribute[] ppia = C1ProductInfoAttribute.GetProductInfoAttributes(Type);
                    if (ppia != null && ppia.Length > 0)
                    {
						//PRQA S 2755, 5209, 3453 1
                        DateTime _firstFound = DateTime.MinValue;
                        //PRQA S 4657 2
                        string firstGUID = null;

                        // Among non-primary attributes the latest stored date wins. For example,
                        // dates of 3 and 10 days ago keep the one from 3 days ago.
                        foreach (C1ProductInfoAttribute pia in ppia)
							if (!pia.Primary)
							{
                                //PRQA S 4657 2
                                string key = pia.ProductGUID.ToUpper();
                                DateTime expires;

                                //PRQA S 3440 4
								//PRQA S 3441 2
								if (DTStorage.GetUtcDateTime(key, out expires))
                                {
                                    if (expires > _firstFound)
                                    {
                                        _firstFound = expires;
                                        //PRQA S 3385 1
                                        firstGUID = key;
                                    }
                                }
                                else if (!found_today && DTStorage.GetUtcDateTime("today" + key, out expires))
                                {
                                    found_today = true;
                                }
                            }
                        if (firstGUID != null)
                        {
                            time_product = firstGUID;
                            first = _firstFound;
                            GetStop = true;
                        }
                        else
                        {
                            // if the additional products are not installed, we would like to use the primary
                            // attribute for fetching the installed time
                            C1ProductInfoAttribute pi = C1ProductInfoAttribute.GetPrimary(ppia);
                            // With no secondary product date, the primary attribute's GUID is
                            // tried, and time_product is set only if its date exists.
                            if (pi != null)
                            {
                                firstGUID = pi.ProductGUID.ToUpper();

								GetStop = DTStorage.GetUtcDateTime(firstGUID, out first);

                                if (GetStop)
                                    time_product = firstGUID;

                                DateTime today;
                                if (!GetStop && !found_today)
                                    //PRQA S 3440, 3441 1
                                    found_today = DTStorage.GetUtcDateTime("today" + firstGUID, out today);
                            }
                        }
                        // Whenever attributes exist, GetStop ends true, so the registry fallback
                        // below is skipped even if no date was found.
                        GetStop = true;
                    }

                    // current comes from the saved "today" entry. With no product date it stays
                    // DateTime.MaxValue, which makes the elapsed count huge and days left
                    // negative.
                    if (GetStop)
                    {
                        // lookup the saved install "today"
                        current = (time_product == null) ? DateTime.MaxValue : DTStorage.GetCurrentUtcDateTime("today" + time_product, DateTime.MaxValue);
                    }
                }

                // Reached when the type has no product attributes or GetStop was false on entry.
                // The start date is then kept per type in the current user's registry.
                if (!GetStop)
                {
                    // lookup the install time of 
                    // HKCU\Software\VelteNor\UsageData\<N>
                    first = DateTime.Today;
                    // Registry or parse failures leave first as today, giving 0 elapsed days.
                    try
                    {
                        RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\VelteNor\UsageData");
                        if (key != null)
                        {
                            string asmKey = Type.ToString().GetHashCode().ToString();
                            object obj = key.GetValue(asmKey);
                            //PRQA S 3999 L1
                            if (obj == null)
                            {
                                // The first time a type is seen, today is recorded, so its count
                                // starts at 0.
                                key.SetValue(asmKey, DateTime.Today.ToBinary().ToString());
                            }
                            else if (obj is string)
                            {
                                first = DateTime.FromBinary(long.Parse((string)obj));
                            }
                        }
                    }
                    catch { }
                    current = DateTime.Today;
                }

				TimeSpan lastSpan = current.Subtract(first);
				// The cast truncates, so 10.9 days gives 10, and with EVAL_DURATION at 30,
				// EvaluationDaysLeft becomes 20.
				evalDaysElapsed = (int)lastSpan.TotalDays;
				return evalDaysElapsed;
            }
        }

        /// <summary>
        /// The key is the ToString text followed by UTC ticks. Once days left is negative, the
        /// timestamp is moved back 60 days. ValidateRuntime treats keys with the same ToString
        /// prefix as trial keys.
        /// </summary>
        internal void SaveEvalRuntimeLicense(Type type)
        {
            DateTime now = DateTime.UtcNow;
            // expire the runtime key
            if (EvaluationDaysLeft < 0)
                now = now.AddDays(-60);
            String key = this.ToString() + now.Ticks.ToString();
            LicenseContext lc = LicenseManager.CurrentContext;

            lc.SetSavedLicenseKey(type, key);
        }

        internal int EvaluationDaysLeft
        {
            get
            {
                // Int32.MinValue marks the value as not yet computed. The first read fixes it, so
                // later changes to evalDaysElapsed do not alter it.
                if (_explicitEvalDaysLeft == Int32.MinValue) //PRQA S 3315
                    _explicitEvalDaysLeft = EVAL_DURATION - EvaluationDaysElapsed;
                return _explicitEvalDaysLeft;
            }
            set
            {
                // Setting exactly 0 stores -1, so a trial with no days remaining passes the "less
                // than zero" checks in ProviderInfo.
                _explicitEvalDaysLeft = value;
				//PRQA S 3360, 4456 2
				if ((0 == _explicitEvalDaysLeft) && (0 >= _explicitEvalDaysLeft))
					_explicitEvalDaysLeft = -1;
			}
        }

        /// <summary>
        /// Set by ProviderInfo.Validate when it wanted to nag but no dialog was shown.
        /// </summary>
        internal bool ShouldNag { get; set; }
        internal bool IsValid { get { return LicenseStatus == LicenseStatus.Valid; } }
        internal bool IsExpired { get { return LicenseStatus == LicenseStatus.Expired; } }
        /// <summary>
        /// Set when an invalid runtime instance's request URL starts with localhost.
        /// </summary>
        internal bool IsLocalHost { get; set; }
    }
}
