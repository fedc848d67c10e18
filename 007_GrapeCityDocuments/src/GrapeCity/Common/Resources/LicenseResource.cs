/*
 * Supplies the localized texts, icons and dialog kind for a license notice dialog. Each text comes
 * from one resource set, keyed by the string constants below. A caller passes the product, whether
 * it is at design time or at run time, the ActivationState and the trial days left. GetDialogKind
 * picks the icon category, and the header and body getters pick an entry and fill its
 * placeholders. GetDialogBodyText also reports which web link, if any, follows the body. All
 * lookups share one lazily created ResourceManager and the optional Culture override.
 */
namespace GrapeCity.Common.Resources {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Text;
    using System.Security;
    using GrapeCity.Common;

    internal static class LicenseResource
    {
        private static CultureInfo resourceCulture;
        /// <summary>
        /// Created on first read from the resources embedded with this type. The setter only takes
        /// effect while no manager exists yet, so once one is created or assigned it cannot be
        /// swapped out.
        /// </summary>
        private static System.Resources.ResourceManager resourceMan;
        internal static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager(typeof(LicenseResource));
                }
                return resourceMan;
            }
            set {
                if ((resourceMan == null)) {
                    resourceMan = value;
                }
            }
        }
        /// <summary>
        /// Null, the default, lets ResourceManager fall back to the current UI culture. A value set
        /// here forces every string and icon lookup to that culture.
        /// </summary>
        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        /// <summary>
        /// The icons are stored as stream resources. Each getter looks its entry up again on every
        /// call, honouring the Culture override, and casts it to MemoryStream.
        /// </summary>
        internal static MemoryStream ErrorIcon {
            get {
                return (MemoryStream)(ResourceManager.GetObject("error", resourceCulture));
            }
        }
        internal static MemoryStream InfoIcon {
            get {
                return (MemoryStream)(ResourceManager.GetObject("info", resourceCulture));
            }
        }
        internal static MemoryStream WarningIcon {
            get {
                return (MemoryStream)(ResourceManager.GetObject("warning", resourceCulture));
            }
        }
        internal static MemoryStream GrapeCityIcon {
            get {
                return (MemoryStream)(ResourceManager.GetObject("GrapeCity", resourceCulture));
            }
        }

        /// <summary>
        /// Plain lookup with no formatting, so any braces in the resource text are returned as
        /// written.
        /// </summary>
        private static string GetString(string name) {
            return ResourceManager.GetString(name, Culture);
        }
        /// <summary>
        /// The resource text is a composite format string whose {0}, {1}... placeholders take args
        /// in order. Numbers such as leftDays are formatted with the current culture, not with the
        /// resource culture.
        /// </summary>
        private static string GetString(string name, params object[] args) {
            string format = ResourceManager.GetString(name, Culture);
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// Each constant is a resource key equal to its own name. The placeholders inside each
        /// entry must match the arguments its getter passes, so a change on either side needs the
        /// other changed too.
        /// </summary>
        private const string DialogText = "DialogText";
        private const string OKButtonText = "OKButtonText";
        private const string AboutButtonText = "AboutButtonText";

        private const string DesignNotExistHeader = "DesignNotExistHeader";
        private const string DesignNotExistBody = "DesignNotExistBody";

        private const string DesignInvalidHeader = "DesignInvalidHeader";
        private const string DesignInvalidBody = "DesignInvalidBody";

        private const string DesignTrialNotExpiredHeader = "DesignTrialNotExpiredHeader";
        private const string DesignTrialNotExpiredBodyFAQ = "DesignTrialNotExpiredBodyFAQ";
        private const string DesignTrialNotExpiredBodyActivation = "DesignTrialNotExpiredBodyActivation";
        private const string DesignTrialNotExpiredBodyShop = "DesignTrialNotExpiredBodyShop";

        private const string DesignTrialExpiredHeader = "DesignTrialExpiredHeader";
        private const string DesignTrialExpiredBody = "DesignTrialExpiredBody";

        private const string DesignProductExpiredHeader = "DesignProductExpiredHeader";
        private const string DesignProductExpiredBody = "DesignProductExpiredBody";

        private const string DesignProductActivatedHeader = "DesignProductActivatedHeader";
        private const string DesignProductActivatedBody = "DesignProductActivatedBody";

        private const string DesignLinkRunActivateTool = "DesignLinkRunActivateTool";
        private const string DesignLinkFAQ = "DesignLinkFAQ";
        private const string DesignLinkActivation = "DesignLinkActivation";
        private const string DesignLinkShop = "DesignLinkShop";

        private const string RunNotExistHeader = "RunNotExistHeader";
        private const string RunNotExistBody = "RunNotExistBody";

        private const string RunInvalidHeader = "RunInvalidHeader";
        private const string RunInvalidBody = "RunInvalidBody";

        private const string RunTrialNotExpiredHeader = "RunTrialNotExpiredHeader";
        private const string RunTrialNotExpiredBody = "RunTrialNotExpiredBody";

        private const string RunTrialExpiredHeader = "RunTrialExpiredHeader";
        private const string RunTrialExpiredBody = "RunTrialExpiredBody";

        private const string RunProductExpiredHeader = "RunProductExpiredHeader";
        private const string RunProductExpiredBody = "RunProductExpiredBody";

        private const string RunProductActivatedHeader = "RunProductActivatedHeader";
        private const string RunProductActivatedBody = "RunProductActivatedBody";

        private const string RunBodyDetailHeader = "RunBodyDetailHeader";
        private const string RunBodyDetailAssembly = "RunBodyDetailAssembly";
        private const string RunBodyDetailAssemblyVersion = "RunBodyDetailAssemblyVersion";
        private const string RunBodyDetailBuildDate = "RunBodyDetailBuildDate";
        private const string RunBodyDetailBuildMachine = "RunBodyDetailBuildMachine";
        private const string RunBodyDetailProductKey = "RunBodyDetailProductKey";

        private const string ErrorCodeMessage = "ErrorCodeMessage";

        private const string Exception_NoLicense = "Exception_NoLicense";
        private const string Exception_LicenseNotExist = "Exception_LicenseNotExist";
        private const string Exception_LicenseInvalid = "Exception_LicenseInvalid";
        private const string Exception_LicenseExpired = "Exception_LicenseExpired";

        /// <summary>
        /// The two expired states give Warning and the two activated states give Info. NoLicense,
        /// InvalidLicense and any other value fall to Error.
        /// </summary>
        public static LicenseDialogKind GetDialogKind(ActivationState state)
        {
            switch (state)
            {
                case ActivationState.ProductExpired:
                case ActivationState.TrialExpired:
                    return LicenseDialogKind.Warning;
                case ActivationState.TrialActivated:
                case ActivationState.ProductActivated:
                    return LicenseDialogKind.Info;
                case ActivationState.NoLicense:
                case ActivationState.InvalidLicense:
                default:
                    return LicenseDialogKind.Error;
            }
        }
        public static string GetDialogTitle()
        {
            return GetString(DialogText);
        }
        public static string GetDialogOKButtonText()
        {
            return GetString(OKButtonText);
        }

        /// <summary>
        /// '&amp;' fills format argument {0} of the entry as the usual access-key marker. The other
        /// overload lets a UI with a different marker supply its own.
        /// </summary>
        public static string GetDialogAboutButtonText()
        {
            return GetDialogAboutButtonText('&');
        }
        public static string GetDialogAboutButtonText(char accessKeyPrefix)
        {
            return GetString(AboutButtonText, accessKeyPrefix);
        }

        public static string GetDialogDetailHeaderText()
        {
            return GetString(RunBodyDetailHeader);
        }

        public static string GetDialogHeaderText(Product product, bool isRuntime, ActivationState licenseState, int leftDays)
        {
            return GetDialogHeaderText(product, isRuntime, licenseState, leftDays, Environment.NewLine);
        }
        /// <summary>
        /// Argument positions differ by key. Design-time entries get the product name as {0} and
        /// the line break as {1}. The run-time trial headers drop the name, so there the line break
        /// is {0} and leftDays is {1}. The expired-product and activated-product headers get only
        /// the name. Every state not listed, InvalidLicense included, takes the Invalid header.
        /// </summary>
        public static string GetDialogHeaderText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, string newLine)
        {
            if (!isRuntime)
            {
                switch (licenseState)
                {
                    case ActivationState.NoLicense:
                        return GetString(DesignNotExistHeader, product.Name, newLine);
                    case ActivationState.TrialExpired:
                        return GetString(DesignTrialExpiredHeader, product.Name, newLine);
                    case ActivationState.TrialActivated:
                        // leftDays is passed only for an active trial; for example, 5 fills {2} of
                        // the design-time entry.
                        return GetString(DesignTrialNotExpiredHeader, product.Name, newLine, leftDays);
                    case ActivationState.ProductExpired:
                        return GetString(DesignProductExpiredHeader, product.Name);
                    case ActivationState.ProductActivated:
                        return GetString(DesignProductActivatedHeader, product.Name);
                    default:
                        return GetString(DesignInvalidHeader, product.Name, newLine);
                }
            }
            else
            {
                switch (licenseState)
                {
                    case ActivationState.NoLicense:
                        return GetString(RunNotExistHeader, product.Name, newLine);
                    case ActivationState.TrialExpired:
                        return GetString(RunTrialExpiredHeader, newLine);
                    case ActivationState.TrialActivated:
                        return GetString(RunTrialNotExpiredHeader, newLine, leftDays);
                    case ActivationState.ProductExpired:
                        return GetString(RunProductExpiredHeader, product.Name);
                    case ActivationState.ProductActivated:
                        return GetString(RunProductActivatedHeader, product.Name);
                    default:
                        return GetString(RunInvalidHeader, product.Name, newLine);
                }
            }
        }
        public static string GetDialogBodyText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, out LicenseDialogWebLinkTarget target)
        {
            return GetDialogBodyText(product, isRuntime, licenseState, leftDays, Environment.NewLine, out target);
        }
        public static string GetDialogBodyText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, string newLine, out LicenseDialogWebLinkTarget target)
        {
            // Starting at None keeps the out value defined on branches that set no link. At run
            // time the target is always None, so only design-time dialogs get a web link.
            target = LicenseDialogWebLinkTarget.None;
            if (!isRuntime)
            {
                switch (licenseState)
                {
                    case ActivationState.NoLicense:
                        return GetString(DesignNotExistBody);
                    case ActivationState.TrialExpired:
                        target = LicenseDialogWebLinkTarget.GotoWebShop;
                        // Three copies of the line break fill {0} to {2} of the entry.
                        return GetString(DesignTrialExpiredBody, newLine, newLine, newLine);
                    case ActivationState.TrialActivated:
                        // With more than three days left (for example 4), the dialog offers either
                        // an FAQ link or an activation link. At 3 days or fewer it points to the
                        // shop.
                        if (leftDays > 3)
                        {
                            var now = DateTime.Now;
                            // Next(0, 2) yields 0 or 1. Seeding with the current second makes
                            // calls within the same second make the same pick.
                            var random = new Random(now.Second).Next(0, 2);   // 生成随机数种子
                            switch (random)
                            {
                                case 0:
                                    target = LicenseDialogWebLinkTarget.GotoWebFAQ;
                                    return GetString(DesignTrialNotExpiredBodyFAQ);
                                case 1:
                                default:
                                    target = LicenseDialogWebLinkTarget.GotoWebActivation;
                                    return GetString(DesignTrialNotExpiredBodyActivation);
                            }
                        }
                        else
                        {
                            target = LicenseDialogWebLinkTarget.GotoWebShop;
                            return GetString(DesignTrialNotExpiredBodyShop);
                        }
                    case ActivationState.ProductExpired:
                        target = LicenseDialogWebLinkTarget.GotoWebActivation;
                        return GetString(DesignProductExpiredBody);
                    case ActivationState.ProductActivated:
                        return GetString(DesignProductActivatedBody, product.Name);
                    default:
                        return GetString(DesignInvalidBody);
                }
            }
            else
            {
                switch (licenseState)
                {
                    case ActivationState.NoLicense:
                        return GetString(RunNotExistBody, product.Name);
                    case ActivationState.TrialExpired:
                        return GetString(RunTrialExpiredBody, product.Name);
                    case ActivationState.TrialActivated:
                        return GetString(RunTrialNotExpiredBody, product.Name);
                    case ActivationState.ProductExpired:
                        return GetString(RunProductExpiredBody);
                    case ActivationState.ProductActivated:
                        return GetString(RunProductActivatedBody, product.Name);
                    default:
                        return GetString(RunInvalidBody, product.Name);
                }
            }
        }
        public static string GetDialogActivateLinkText()
        {
            return GetString(DesignLinkRunActivateTool);
        }
        /// <summary>
        /// Precondition: target must be one of the three Goto values. None or any other value
        /// throws InvalidOperationException, so callers check the target returned by
        /// GetDialogBodyText first.
        /// </summary>
        public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target)
        {
            switch (target)
            {
                case LicenseDialogWebLinkTarget.GotoWebFAQ:
                    return GetString(DesignLinkFAQ);
                case LicenseDialogWebLinkTarget.GotoWebActivation:
                    return GetString(DesignLinkActivation);
                case LicenseDialogWebLinkTarget.GotoWebShop:
                    return GetString(DesignLinkShop);
                default:
                    throw new InvalidOperationException();
            }
        }
        public static string GetDialogDetailInfo(Product product, bool isRuntime, ActivationState licenseState, DateTime? buildDate, string machineName, string serialKey)
        {
            return GetDialogDetailInfo(product, isRuntime, licenseState, buildDate, machineName, serialKey, Environment.NewLine);
        }
        /// <summary>
        /// Every appended item ends with newLine, so the result always ends in a line break. The
        /// assembly lines describe the assembly that defines the runtime type of product. Build
        /// machine, and the build date when present, appear for every state except NoLicense and
        /// InvalidLicense. The product key appears only for the two trial states and
        /// ProductActivated, so ProductExpired shows no key.
        /// </summary>
        public static string GetDialogDetailInfo(Product product, bool isRuntime, ActivationState licenseState, DateTime? buildDate, string machineName, string serialKey, string newLine)
        {
            var builder = new StringBuilder();
            builder.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(product.GetType().Assembly)));
            builder.Append(newLine);
            builder.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(product.GetType().Assembly)));
            builder.Append(newLine);

            if (licenseState != ActivationState.NoLicense && licenseState != ActivationState.InvalidLicense)
            {
                builder.Append(GetString(RunBodyDetailBuildMachine, machineName));
                builder.Append(newLine);

                if (buildDate.HasValue)
                {
                    // The invariant culture keeps the year-month-day form independent of the UI
                    // culture.
                    builder.Append(GetString(RunBodyDetailBuildDate, buildDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
                    builder.Append(newLine);
                }
                if (licenseState == ActivationState.TrialActivated || licenseState == ActivationState.TrialExpired || licenseState == ActivationState.ProductActivated)
                {
                    builder.Append(GetString(RunBodyDetailProductKey, FormatSerialKey(serialKey)));
                    builder.Append(newLine);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Prefers the file version attribute, inherited ones included, and otherwise the version
        /// from the assembly name. Returns an empty string for a null assembly, or when reading the
        /// name throws SecurityException.
        /// </summary>
        internal static string GetAssemblyFileVersion(Assembly assembly)
        {
            if (assembly != null)
            {
                object[] customAttributes = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
                if (customAttributes.Length > 0)
                {
                    AssemblyFileVersionAttribute attribute = customAttributes[0] as AssemblyFileVersionAttribute;
                    if (attribute != null)
                    {
                        return attribute.Version;
                    }
                }
                try
                {
                    return assembly.GetName().Version.ToString();
                }
                catch (System.Security.SecurityException)
                {
                }
            }
            return string.Empty;
        }

        internal static string GetAssemblyName(Assembly assembly)
        {
            return assembly.FullName.Split(',')[0];
        }

        /// <summary>
        /// Splits the key into groups of four joined by '-', with the last group taking whatever
        /// remains: "ABCDEFGHIJ" becomes "ABCD-EFGH-IJ". Null or empty input gives an empty string.
        /// </summary>
        internal static string FormatSerialKey(string productKey)
        {
            if (string.IsNullOrEmpty(productKey))
            {
                return string.Empty;
            }
            var strs = new List<string>();
            for (var i = 0; i < productKey.Length; i += 4)
            {
                strs.Add(productKey.Substring(i, Math.Min(4, productKey.Length - i)));
            }
            return string.Join("-", strs);
        }
        public static string GetErrorCodeMessage(int errorCode)
        {
            // The code is prefixed with 01 and padded to at least three digits: errorCode 7 gives
            // "01-007" and 1234 gives "01-1234". That text fills {0} of the entry.
            return GetString(ErrorCodeMessage, string.Format(CultureInfo.InvariantCulture, "{0:D2}-{1:D3}", 1, errorCode));
        }
    }
}
