namespace GrapeCity.Common.Resources
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Text;

    /// <summary>
    /// Builds the localized licensing dialog texts from this type's resources. Each pattern's
    /// placeholders must match the arguments the methods pass.
    /// </summary>
    internal static class LicenseResource {
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        private static global::System.Resources.ResourceManager resourceMan;

        #region resource key names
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
        #endregion

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is created lazily on first use, with resources named after this
                // type.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(LicenseResource));
                    resourceMan = temp;
                }
                return resourceMan;
            }
            // The setter only takes effect while no manager exists yet; once the getter has
            // created one, later assignments are ignored.
            set {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = value;
                }
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// The icon resources are stored as streams and cast directly, so a resource of any other
        /// type throws InvalidCastException.
        /// </summary>
        internal static global::System.IO.MemoryStream ErrorIcon {
            get {
                object obj = ResourceManager.GetObject("error", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }

        internal static global::System.IO.MemoryStream InfoIcon {
            get {
                object obj = ResourceManager.GetObject("info", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }

        internal static global::System.IO.MemoryStream WarningIcon {
            get {
                object obj = ResourceManager.GetObject("warning", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }

        internal static global::System.IO.MemoryStream GrapeCityIcon {
            get {
                object obj = ResourceManager.GetObject("GrapeCity", resourceCulture);
                return ((global::System.IO.MemoryStream)(obj));
            }
        }

        /// <summary>
        /// A null Culture makes the ResourceManager fall back to the current UI culture.
        /// </summary>
        private static string GetString(string name) {
            return ResourceManager.GetString(name, Culture);
        }

        private static string GetString(string name, params object[] args)
        {
            // The localized string is a composite format pattern, so placeholders such as {0} and
            // {1} must match the count and order of args. Arguments are formatted with the current
            // culture, while the lookup itself uses Culture.
            string str = ResourceManager.GetString(name, Culture);
            return string.Format(CultureInfo.CurrentCulture, str, args);
        }

        /// <summary>
        /// Gets the resource kind of the activation state.
        /// </summary>
        /// <param name="state">The state of product license activation.</param>
        /// <returns>A member of the <see cref="LicenseDialogKind"/>.</returns>
        public static LicenseDialogKind GetDialogKind(ActivationState state)
        {
            // Unknown states fall through to default and are treated as errors; expired states are
            // warnings, and active trial or product states are informational.
            switch (state)
            {
                case ActivationState.NoLicense:
                case ActivationState.InvalidLicense:
                default:
                    return LicenseDialogKind.Error;

                case ActivationState.TrialExpired:
                case ActivationState.ProductExpired:
                    return LicenseDialogKind.Warning;

                case ActivationState.TrialActivated:
                case ActivationState.ProductActivated:
                    return LicenseDialogKind.Info;
            }
        }

        /// <summary>
        /// Gets the title text of the dialog.
        /// </summary>
        /// <returns>Returns a localized dialog title.</returns>
        public static string GetDialogTitle()
        {
            return GetString(DialogText);
        }

        /// <summary>
        /// Gets the text of the "OK" button in the dialog.
        /// </summary>
        /// <returns>Returns a localized text for "OK" button.</returns>
        public static string GetDialogOKButtonText()
        {
            return GetString(OKButtonText);
        }

        /// <summary>
        /// Gets the text of the "About" button in the dialog.
        /// </summary>
        /// <returns>Returns a localized text for "About" button.</returns>
        public static string GetDialogAboutButtonText()
        {
            // '&' is the Windows Forms access key prefix, so the formatted text marks the button's
            // mnemonic.
            return GetDialogAboutButtonText('&');
        }

        /// <summary>
        /// Gets the text of the "About" button in the dialog.
        /// </summary>
        /// <returns>Returns a localized text for "About" button.</returns>
        public static string GetDialogAboutButtonText(char accessKeyPrefix)
        {
            // The prefix character is passed as {0}, so the resource must place it before the
            // mnemonic letter.
            return GetString(AboutButtonText, accessKeyPrefix);
        }

        /// <summary>
        /// Gets the text of the detail header in the dialog.
        /// </summary>
        /// <returns>Returns a localized text of the detail header in the dialog.</returns>
        public static string GetDialogDetailHeaderText()
        {
            return GetString(RunBodyDetailHeader);
        }

        /// <summary>
        /// Gets the header text according to the product and the state.
        /// </summary>
        /// <param name="product">The activating product.</param>
        /// <param name="isRuntime">True for runtime enviroment; otherwise, false.</param>
        /// <param name="licenseState">The state of product license activation.</param>
        /// <param name="leftDays">The remaining days of trial period. Input 0 if the product is in the trial period or the activation state is not trial.</param>
        /// <returns>Returns a localized header text according to the specified parameters.</returns>
        public static string GetDialogHeaderText(Product product, bool isRuntime, ActivationState licenseState, int leftDays)
        {
            return GetDialogHeaderText(product, isRuntime, licenseState, leftDays, Environment.NewLine);
        }

        /// <summary>
        /// Gets the header text according to the product and the state.
        /// </summary>
        /// <param name="product">The activating product.</param>
        /// <param name="isRuntime">True for runtime enviroment; otherwise, false.</param>
        /// <param name="licenseState">The state of product license activation.</param>
        /// <param name="leftDays">The remaining days of trial period. Input 0 if the product is in the trial period or the activation state is not trial.</param>
        /// <param name="newLine">The new line string. This string is used to delimit lines.</param>
        /// <returns>Returns a localized header text according to the specified parameters.</returns>
        public static string GetDialogHeaderText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, string newLine)
        {
            // Design-time and runtime use separate resource keys. The argument lists differ per
            // key and must match each localized pattern.
            if (!isRuntime)
            {
                switch (licenseState)
                {
                    case ActivationState.NoLicense:
                        {
                            // Header patterns here take the product name as {0} and newLine as
                            // {1}.
                            return GetString(DesignNotExistHeader, product.Name, newLine);
                        }
                    case ActivationState.InvalidLicense:
                    default:
                        {
                            return GetString(DesignInvalidHeader, product.Name, newLine);
                        }
                    case ActivationState.TrialExpired:
                        {
                            return GetString(DesignTrialExpiredHeader, product.Name, newLine);
                        }
                    case ActivationState.TrialActivated:
                        {
                            // The trial header also takes leftDays as {2}.
                            return GetString(DesignTrialNotExpiredHeader, product.Name, newLine, leftDays);
                        }
                    case ActivationState.ProductExpired:
                        {
                            // Expired and activated headers take only the product name, so their
                            // patterns must not refer to {1}.
                            return GetString(DesignProductExpiredHeader, product.Name);
                        }
                    case ActivationState.ProductActivated:
                        {
                            return GetString(DesignProductActivatedHeader, product.Name);
                        }
                }
            }
            else
            {
                switch (licenseState)
                {
                    case ActivationState.NoLicense:
                        {
                            return GetString(RunNotExistHeader, product.Name, newLine);
                        }
                    case ActivationState.InvalidLicense:
                    default:
                        {
                            return GetString(RunInvalidHeader, product.Name, newLine);
                        }
                    case ActivationState.TrialExpired:
                        {
                            // The runtime trial headers leave out the product name, so newLine is
                            // {0} there and leftDays is {1}.
                            return GetString(RunTrialExpiredHeader, newLine);
                        }
                    case ActivationState.TrialActivated:
                        {
                            return GetString(RunTrialNotExpiredHeader, newLine, leftDays);
                        }
                    case ActivationState.ProductExpired:
                        {
                            return GetString(RunProductExpiredHeader, product.Name);
                        }
                    case ActivationState.ProductActivated:
                        {
                            return GetString(RunProductActivatedHeader, product.Name);
                        }
                }
            }
        }

        /// <summary>
        /// Gets the body text according to the product and the state.
        /// </summary>
        /// <param name="product">The activating product.</param>
        /// <param name="isRuntime">True for runtime enviroment; otherwise, false.</param>
        /// <param name="licenseState">The state of product license activation.</param>
        /// <param name="leftDays">The remaining days of trial period. Input 0 if the product is in the trial period or the activation state is not trial.</param>
        /// <param name="target">A member of the <see cref="LicenseDialogWebLinkTarget"/> which describes the web link target in the dialog.</param>
        /// <returns>Returs a localized body text according to the specified parameters.</returns>
        public static string GetDialogBodyText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, out LicenseDialogWebLinkTarget target)
        {
            return GetDialogBodyText(product, isRuntime, licenseState, leftDays, Environment.NewLine, out target);
        }

        /// <summary>
        /// Gets the body text according to the product and the state.
        /// </summary>
        /// <param name="product">The activating product.</param>
        /// <param name="isRuntime">True for runtime enviroment; otherwise, false.</param>
        /// <param name="licenseState">The state of product license activation.</param>
        /// <param name="leftDays">The remaining days of trial period. Input 0 if the product is in the trial period or the activation state is not trial.</param>
        /// <param name="newLine">The new line string. This string is used to delimit lines.</param>
        /// <param name="target">A member of the <see cref="LicenseDialogWebLinkTarget"/> which describes the web link target in the dialog.</param>
        /// <returns>Returs a localized body text according to the specified parameters.</returns>
        public static string GetDialogBodyText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, string newLine, out LicenseDialogWebLinkTarget target)
        {
            // The target starts as None so that every path that does not set a link reports no web
            // link.
            target = LicenseDialogWebLinkTarget.None;
            if (!isRuntime)
            {
                switch (licenseState)
                {
                    case ActivationState.NoLicense:
                        {
                            return GetString(DesignNotExistBody);
                        }
                    case ActivationState.InvalidLicense:
                    default:
                        {
                            return GetString(DesignInvalidBody);
                        }
                    case ActivationState.TrialExpired:
                        {
                            target = LicenseDialogWebLinkTarget.GotoWebShop;
                            // newLine is passed three times, so this pattern can use {0}, {1} and
                            // {2} as line breaks.
                            return GetString(DesignTrialExpiredBody, newLine, newLine, newLine);
                        }
                    case ActivationState.TrialActivated:
                        {
                            // More than 3 days left gets an FAQ or activation link; 3 days or
                            // fewer, including 0 and negative values, always points to the web
                            // shop.
                            if (leftDays > 3)
                            {
                                var date = DateTime.Now;
                                var random = new Random(date.Second);

                                // The seed is the current second (0 to 59), so two calls within
                                // the same second always pick the same link; Next(0, 2) returns
                                // only 0 or 1, which makes the default branch unreachable while
                                // still giving target a value on every path.
                                switch (random.Next(0, 2))
                                {
                                    case 0: target = LicenseDialogWebLinkTarget.GotoWebFAQ; return GetString(DesignTrialNotExpiredBodyFAQ);
                                    case 1: target = LicenseDialogWebLinkTarget.GotoWebActivation; return GetString(DesignTrialNotExpiredBodyActivation);
                                    default: target = LicenseDialogWebLinkTarget.GotoWebActivation; return GetString(DesignTrialNotExpiredBodyActivation);
                                }
                            }
                            else
                            {
                                target = LicenseDialogWebLinkTarget.GotoWebShop;
                                return GetString(DesignTrialNotExpiredBodyShop);
                            }
                        }
                    case ActivationState.ProductExpired:
                        {
                            target = LicenseDialogWebLinkTarget.GotoWebActivation;
                            return GetString(DesignProductExpiredBody);
                        }
                    case ActivationState.ProductActivated:
                        {
                            return GetString(DesignProductActivatedBody, product.Name);
                        }
                }
            }
            else
            {
                switch (licenseState)
                {
                    case ActivationState.NoLicense:
                        {
                            return GetString(RunNotExistBody, product.Name);
                        }
                    case ActivationState.InvalidLicense:
                    default:
                        {
                            return GetString(RunInvalidBody, product.Name);
                        }
                    case ActivationState.TrialExpired:
                        {
                            return GetString(RunTrialExpiredBody, product.Name);
                        }
                    case ActivationState.TrialActivated:
                        {
                            return GetString(RunTrialNotExpiredBody, product.Name);
                        }
                    case ActivationState.ProductExpired:
                        {
                            return GetString(RunProductExpiredBody);
                        }
                    case ActivationState.ProductActivated:
                        {
                            return GetString(RunProductActivatedBody, product.Name);
                        }
                }
            }
        }

        /// <summary>
        /// Gets the link text for activating.
        /// </summary>
        /// <returns>Returns a localized link text for activating.</returns>
        public static string GetDialogActivateLinkText()
        {
            return GetString(DesignLinkRunActivateTool);
        }

        /// <summary>
        /// Gets the link text for web link.
        /// </summary>
        /// <param name="target">A member of the <see cref="LicenseDialogWebLinkTarget"/> which describes the web link target in the dialog.</param>
        /// <returns>Returns a localized link text for web link.</returns>
        public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target)
        {
            // Only the three web targets have link text. None, or any other value, throws, so
            // callers must check that the body text produced a target first.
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

        /// <summary>
        /// Gets the detail information of a specified product.
        /// </summary>
        /// <param name="product">The activating product.</param>
        /// <param name="isRuntime">True for runtime enviroment; otherwise, false.</param>
        /// <param name="licenseState">The state of product license activation.</param>
        /// <param name="buildDate">The build date of license file; or null if reading failed.</param>
        /// <param name="machineName">The machine name that generated the license file; or empty string if reading failed.</param>
        /// <param name="serialKey">The serial key of the license file; or empty string if not in trial period or reading failed.</param>
        /// <returns>Returns a localized detail information text according to the specified parameters.</returns>
        public static string GetDialogDetailInfo(Product product, bool isRuntime, ActivationState licenseState, DateTime? buildDate, string machineName, string serialKey)
        {
            return GetDialogDetailInfo(product, isRuntime, licenseState, buildDate, machineName, serialKey, Environment.NewLine);
        }

        /// <summary>
        /// Gets the detail information of a specified product.
        /// </summary>
        /// <param name="product">The activating product.</param>
        /// <param name="isRuntime">True for runtime enviroment; otherwise, false.</param>
        /// <param name="licenseState">The state of product license activation.</param>
        /// <param name="buildDate">The build date of license file; or null if reading failed.</param>
        /// <param name="machineName">The machine name that generated the license file; or empty string if reading failed.</param>
        /// <param name="serialKey">The serial key of the license file; or empty string if not in trial period or reading failed.</param>
        /// <param name="newLine">The new line string. This string is used to delimit lines.</param>
        /// <returns>Returns a localized detail information text according to the specified parameters.</returns>
        public static string GetDialogDetailInfo(Product product, bool isRuntime, ActivationState licenseState, DateTime? buildDate, string machineName, string serialKey, string newLine)
        {
            // The order is assembly, version, build machine, build date, product key, and every
            // line ends with newLine, including the last.
            StringBuilder builder = new StringBuilder();
            // The assembly is taken from the runtime type of product, not from this class, so a
            // null product throws NullReferenceException.
            builder.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(product.GetType().Assembly)));
            builder.Append(newLine);
            builder.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(product.GetType().Assembly)));
            builder.Append(newLine);

            // NoLicense and InvalidLicense show only the assembly name and version, because there
            // is no license file data to report.
            if (licenseState != ActivationState.NoLicense && licenseState != ActivationState.InvalidLicense)
            {
                builder.Append(GetString(RunBodyDetailBuildMachine, machineName));
                builder.Append(newLine);

                // A null build date means reading the license file failed, so that line is left
                // out rather than printed empty.
                if (buildDate != null)
                {
                    // The date uses a fixed invariant yyyy-MM-dd pattern, so it reads the same
                    // whatever the UI culture is; for example 2 March gives "....-03-02".
                    builder.Append(GetString(RunBodyDetailBuildDate, buildDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
                    builder.Append(newLine);
                }

                // The key line is only added for trial states and ProductActivated; ProductExpired
                // shows the build machine and date but no key.
                if (licenseState == ActivationState.TrialActivated || licenseState == ActivationState.TrialExpired || licenseState == ActivationState.ProductActivated)
                {
                    builder.Append(GetString(RunBodyDetailProductKey, FormatSerialKey(serialKey)));
                    builder.Append(newLine);
                }
            }

            return builder.ToString();
        }
        
        internal static string GetAssemblyFileVersion(Assembly assembly)
        {
            if (assembly != null)
            {
                // The file version attribute is preferred. The assembly version is used only when
                // that attribute is absent.
                object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
                if (attributes.Length > 0)
                {
                    var attribute = attributes[0] as AssemblyFileVersionAttribute;
                    if (attribute != null)
                    {
                        return attribute.Version;
                    }
                }

                // A SecurityException from GetName is swallowed so the dialog can still be built;
                // the version then falls back to an empty string.
                try
                {
                    return assembly.GetName().Version.ToString();
                }
                catch (System.Security.SecurityException) { /* Ignore */ }
            }

            // A null assembly, or a failed version lookup, produces an empty string instead of an
            // exception.
            return String.Empty;
        }

        internal static string GetAssemblyName(Assembly assembly)
        {
            // FullName begins with the simple name followed by a comma, so the text before the
            // first comma is the bare assembly name.
            return assembly.FullName.Split(',')[0];
        }

        internal static string FormatSerialKey(string productKey)
        {
            // Null and empty keys both yield an empty string, so the detail line still appears,
            // just with no key text.
            if (String.IsNullOrEmpty(productKey))
            {
                return String.Empty;
            }

            // Keys are split into 4-character groups joined by '-', counting from the start of the
            // string.
            const int blockSize = 4;
            var splitedKey = new List<string>();

            for (var i = 0; i < productKey.Length; i += blockSize)
            {
                // The last block keeps whatever is left over: a 10-character key gives
                // "ABCD-EFGH-IJ", and a key of 4 or fewer characters comes back with no dash.
                splitedKey.Add(productKey.Substring(i, Math.Min(blockSize, productKey.Length - i)));
            }

            return String.Join("-", splitedKey);
        }

        /// <summary>
        /// Gets the text of a specified error code.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <returns>Returns a localized error text according to the specified parameters.</returns>
        public static string GetErrorCodeMessage(int errorCode)
        {
            // The code is shown as two digits, a dash and three digits, with the first part always
            // 1: an error code of 7 becomes "01-007" and 123 becomes "01-123". Codes over 999
            // print all their digits.
            return GetString(ErrorCodeMessage, string.Format(CultureInfo.InvariantCulture, "{0:D2}-{1:D3}", 1, errorCode));
        }
    }
}

namespace C1.Framework
{
    using System;

    /// <summary>
    /// Represent a span size of cell.
    /// </summary>
    internal struct CellSpanInfo
    {
        /// <summary>
        /// Row span.
        /// </summary>
        internal int RowSpan;

        /// <summary>
        /// Column span.
        /// </summary>
        internal int ColSpan;
    }
}

namespace C1.Framework
{
    using System;
    using System.Drawing;

    /// <summary>
    /// It is recommended for object that implements this interface 
    /// to dispose returned brushes.
    /// </summary>
    public interface IBrushProvider
    {
        /// <summary>
        /// GetBrush will return new brush instance.
        /// It is recommended to dispose instances after using.
        /// </summary>
        Brush GetBrush(Rectangle brushRect);

        /// <summary>
        /// GetBrushColor will return brush color,
        /// if information is avaliable. (e.g. PatternBrush)
        /// </summary>
        Color GetBrushColor();

        /// <summary>
        /// Determines whether the brush object, returned
        /// from GetBrush should be disposed after using.
        /// </summary>
        bool DisposeBrushAfterUse { get; }
    }
}


namespace C1.Framework
{
    using System;
    using System.Drawing.Design;
    using System.Reflection;

    /// <summary>
    /// Gradient mode.
    /// </summary>
    public enum GradientMode : byte
    {
        /// <summary>
        /// No gradient.
        /// </summary>
        None,

        /// <summary>
        /// Horizontal gradient.
        /// </summary>
        Horizontal,

        /// <summary>
        /// Vertical gradient.
        /// </summary>
        Vertical,

        /// <summary>
        /// Diagonal down gradient.
        /// </summary>
        DiagonalDown,

        /// <summary>
        /// Diagonal up gradient.
        /// </summary>
        DiagonalUp,

        /// <summary>
        /// Radial gradient.
        /// </summary>
        Radial
    }
}

namespace C1.Framework
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// An element hosting a control.
    /// The control's bounds are updated to match the layout
    /// of the element by calling <see cref="UpdateControlBounds"/>.
    /// The element will make sure the control is a child control of
    /// the control hosting the element owner (View), and that the control
    /// is displayed at the correct z-order; and will make sure the control
    /// get removed from the parent controls controls collection when the element is disposed.
    /// </summary>
    public interface IControlHostElement
    {
        /// <summary>
        /// Reference to the control the element is hosting.
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// Call this method to ensure the control's bounds are
        /// updated according to the layout of the hosting element.
        /// </summary>
        void UpdateControlBounds();
    }
}

namespace C1.Framework
{
    using System;

    /// <summary>
    /// Provides handling mnemonic capability for elements.
    /// </summary>
    public interface IMnemonicElement
    {
        /// <summary>
        /// Handles the mnemonic and returns a value indicating whether it was handled.
        /// </summary>
        bool HandleMnemonic();
    }
}

namespace C1.Framework
{
    using System;

    /// <summary>
    /// Provides tooltip text for elements.
    /// </summary>
    public interface IToolTipElement
    {
        /// <summary>
        /// Gets the tooltip text of the element.
        /// </summary>
        string ToolTipText { get; }
    }
}

namespace C1.Framework
{
    /// <summary>
    /// Image alignment.
    /// </summary>
    public enum ImageAlignment : byte
    {
        /// <summary>
        /// Left - Top.
        /// </summary>
        LeftTop,

        /// <summary>
        /// Center - Top.
        /// </summary>
        CenterTop,

        /// <summary>
        /// Right - Top.
        /// </summary>
        RightTop,

        /// <summary>
        /// Left - Center.
        /// </summary>
        LeftCenter,

        /// <summary>
        /// Center - Center.
        /// </summary>
        CenterCenter,

        /// <summary>
        /// Right - Center.
        /// </summary>
        RightCenter,

        /// <summary>
        /// Left - Bottom.
        /// </summary>
        LeftBottom,

        /// <summary>
        /// Center - Bottom.
        /// </summary>
        CenterBottom,

        /// <summary>
        /// Right - Bottom.
        /// </summary>
        RightBottom,

        /// <summary>
        /// Left, vertically centered (the same as <see cref="LeftCenter"/>).
        /// </summary>
        Left = LeftCenter,

        /// <summary>
        /// Right, vertically centered (the same as <see cref="RightCenter"/>).
        /// </summary>
        Right = RightCenter
    }
}

namespace C1.Framework
{
    /// <summary>
    /// Specifies how the image should be scaled.
    /// </summary>
    public enum ImageScaling : byte
    {
        /// <summary>
        /// Clip.
        /// </summary>
        Clip,

        /// <summary>
        /// Stretch.
        /// </summary>
        Stretch,

        /// <summary>
        /// Scale.
        /// </summary>
        Scale,

        /// <summary>
        /// Tile.
        /// </summary>
        Tile,

        /// <summary>
        /// Tile stretch.
        /// </summary>
        TileStretch,

        /// <summary>
        /// Horizontal tile stretch.
        /// </summary>
        TileStretchHorizontal,

        /// <summary>
        /// Vertical tile stretch.
        /// </summary>
        TileStretchVertical,

        /// <summary>
        /// Hide.
        /// </summary>
        Hide,

        /// <summary>
        /// At its own size (drawn as <see cref="Clip"/>).
        /// </summary>
        None,

        /// <summary>
        /// Scaled to fit, keeping its proportions (drawn as <see cref="Scale"/>).
        /// </summary>
        ScaleAlways,

        /// <summary>
        /// Scaled down to fit when it is larger than the area, else at its own size.
        /// </summary>
        DownsizeOnly,

        /// <summary>
        /// Scaled up to fit when it is smaller than the area, else at its own size.
        /// </summary>
        UpsizeOnly,

        /// <summary>
        /// Tiled over the area (drawn as <see cref="Tile"/>).
        /// </summary>
        TileAlways,

        /// <summary>
        /// Tiled across, stretched down (drawn as <see cref="TileStretchHorizontal"/>).
        /// </summary>
        TileHorizontally,

        /// <summary>
        /// Tiled down, stretched across (drawn as <see cref="TileStretchVertical"/>).
        /// </summary>
        TileVertically,

        /// <summary>
        /// Stretched over the area (drawn as <see cref="Stretch"/>).
        /// </summary>
        Grow,

        /// <summary>
        /// At its own size, placed by the alignment (drawn as <see cref="Clip"/>).
        /// </summary>
        Center,

        /// <summary>
        /// Scaled to fit, keeping its proportions (drawn as <see cref="Scale"/>).
        /// </summary>
        Uniform
    }
}

namespace C1.Framework
{
    /// <summary>
    /// Defines how monochrome color encoded images are displayed.
    /// </summary>
    public enum ShowAsMonochrome
    {
        /// <summary>
        /// Never show as monochrome.
        /// </summary>
        Never,

        /// <summary>
        /// Always show as monochrome.
        /// </summary>
        Always,

        /// <summary>
        /// If foreground color is the result of inheritance show as monochrome.
        /// </summary>
        Auto
    }
}


namespace C1.Framework
{
    using System;
    using System.Windows.Forms;
    using C1.Framework;
    using System.Drawing;

    /// <summary>
    /// A View wraps a <see cref="Element"/> displaying it.
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// Gets or sets a value indicating whether focusing of elements is handled locally by the view.
        /// </summary>
        bool HandleElementFocus { get; set; }

        /// <summary>
        /// Gets a reference to the currently focused element of the view or null of no element has focus.
        /// </summary>
        Element FocusedElement { get; }

        /// <summary>
        /// Gets a value indicating whether the view has focus.
        /// </summary>
        bool Focused { get; }

        /// <summary>
        /// Focus an element.
        /// </summary>
        /// <param name="e">Element to focus.</param>
        bool Focus(Element e);

        /// <summary>
        /// Gets or sets a reference to the element displayed in the view.
        /// </summary>
        Element Element { get; set; }

        /// <summary>
        /// Gets or sets the bounding rectangle of an element or null to provide the entire rectangle of the viewer.
        /// </summary>
        /// <param name="e">Element to get bounds for.</param>
        Rectangle GetBounds(Element e);

        /// <summary>
        /// Returns the bounds of the specified element.
        /// </summary>
        /// <param name="e">Element to get bounds for.</param>
        /// <param name="contentArea">If true the bounds of the content area is returned (e.g. bounds minus margins).</param>
        /// <param name="clip">If true the bounds are clipped appropriately (bounds within current viewport).</param>
        Rectangle GetBounds(Element e, bool contentArea, bool clip);

        /// <summary>
        /// Forces a check of the element currently being hovered over.
        /// Call this method in response to a <see cref="Element"/>'s
        /// properties changes that might cause mouse over changes, but
        /// wasn't caught by a mouse movement event.
        /// </summary>
        void CheckHover();

        /// <summary>
        /// IsInputKey returns true if the control should handle the provided key.
        /// </summary>
        bool IsInputKey(Control ctl, Keys keyData);

        /// <summary>
        /// HitTest will return the focus element at the current mouse position.
        /// </summary>
        Element HitTest();

        /// <summary>
        /// Call invalidate to trigger a re-draw of the view.
        /// </summary>
        /// <param name="element">Element to invalidate (or null to invalidate complete view)</param>
        void Invalidate(Element element);

        /// <summary>
        /// Call update to force the view to trigger a re-draw of pending invalidates.
        /// </summary>
        void Update();
    }
}

namespace C1.Framework
{
    using System;

    /// <summary>
    /// No values are given, so reordering members changes their numbers.
    /// </summary>
    internal enum ScaleMode
    {
        ActualSize,
        ScaleToPageWidth,
        ScaleToPageSize,
        FlowToPageWidth,
    }
}

#region ** options

namespace C1.Framework
{
    internal enum SpanPlace
    {
        Undefined,
        /// <summary>
        /// The member name is kept as spelled, since code elsewhere may refer to it.
        /// </summary>
        Fisrt,
        Middle,
        Last
    }
}

namespace C1.Framework
{
    using System;

    /// <summary>
    /// Stretch specifies how to stretch to fill a defined region.
    /// </summary>
    public enum Stretch
    {
        /// <summary>
        /// Stretch nothing.
        /// </summary>
        None,
        /// <summary>
        /// Stretch to fill a defined region.
        /// </summary>
        Fill,
        /// <summary>
        /// Uniformly stretch until in a defined region.
        /// </summary>
        Uniform
    }
}
namespace C1.Framework
{
    using System;

    /// <summary>
    /// StyleFlags should only used to handling css property that would not
    /// aggregated to cascading style.
    /// Currently, it is used for page-break-before, page-break-after property.
    /// </summary>
    [Flags()]
    public enum StyleFlags : byte
    {
        /// <summary>
        /// Zero means no page break; the two break flags can be combined.
        /// </summary>
        None = 0,

        /// <summary>
        /// If true display new page before the element.
        /// </summary>
        PageBreakBefore = 0x1,

        /// <summary>
        /// If true display new page after the element.
        /// </summary>
        PageBreakAfter = 0x2
    }
}

namespace C1.Framework
{
    using System;

    /// <summary>
    /// Defines decorations that can be drawn on text.
    /// </summary>
    [Flags()]
    public enum TextDecoration
    {
        /// <summary>
        /// Default, zero, means no override. The "No" flags let an explicit removal of a decoration
        /// be told apart from simply not setting one.
        /// </summary>
        Default = 0x0,

        /// <summary>
        /// Decorates text with strikethrough.
        /// </summary>
        Strikeout = 0x1,

        /// <summary>
        /// Don't decorate text with strikethrough.
        /// </summary>
        NoStrikeout = 0x2,

        /// <summary>
        /// Decorates text with underlining.
        /// </summary>
        Underline = 0x4,

        /// <summary>
        /// Don't decorate text with underlining.
        /// </summary>
        NoUnderline = 0x8
    }
}
namespace C1.Framework
{
    using System;

    /// <summary>
    /// Text direction.
    /// </summary>
    public enum TextDirection : byte
    {
        /// <summary>
        /// Normal text direction.
        /// </summary>
        Normal,

        /// <summary>
        /// Up text direction.
        /// </summary>
        Up,

        /// <summary>
        /// Down text direction.
        /// </summary>
        Down
    }
}

#endregion

#region ** html

namespace C1.Framework.Html
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// Enumerator image list numbering styles.
    /// </summary>
    enum BulletStyle
    {
        /// <summary>
        /// Not set.
        /// </summary>
        NotSet,

        /// <summary>
        /// Numerals: 1, 2, 3, 4, 5, etc.
        /// </summary>
        Numbered,

        /// <summary>
        /// Lower case letters: a, b, c, d, e, etc.
        /// </summary>
        LowerAlpha,

        /// <summary>
        /// Upper case letters: A, B, C, D, E etc.
        /// </summary>
        UpperAlpha,

        /// <summary>
        /// Lower case Roman numerals: i, ii, iii, iv, v, etc.
        /// </summary>
        LowerRoman,

        /// <summary>
        /// Upper case Roman numerals: I, II, III, IV, V, etc.
        /// </summary>
        UpperRoman,

        /// <summary>
        /// A filled disc bullet.
        /// </summary>
        Disc,

        /// <summary>
        /// A bullet with a hole in the middle.
        /// </summary>
        Circle,

        /// <summary>
        /// A filled square bullet.
        /// </summary>
        Square,

        /// <summary>
        /// A custom image bullet.
        /// </summary>
        CustomImage
    }
    /// <summary>
    /// Enumerator of possible input types.
    /// </summary>
    internal enum HtmlInputType
    {
        /// <summary>
        /// No values are given, so reordering members changes their numbers.
        /// </summary>
        Text,
        Password,
        Radio,
        Checkbox,
        Hidden,
        Submit,
        Reset,
        Image
    }

    /// <summary>
    /// Unit type used by css precision property.
    /// </summary>
    enum UnitType
    {
        /// <summary>
        /// These numeric values are explicit and not in order, so any conversion from a stored
        /// number relies on them, not on declaration order.
        /// </summary>
        Cm = 6,
        Em = 8,
        Ex = 9,
        Inch = 4,
        Mm = 5,
        Percentage = 7,
        Pica = 3,
        Pixel = 1,
        Point = 2
    }
}
#endregion

#region ** svg

namespace C1.Svg
{
    using System;

    /// <summary>
    /// Both arc enums hold one bit with zero as its default: Small and Negative are the zero
    /// values.
    /// </summary>
    [Flags()]
    enum SvgArcSize
    {
        Small = 0x0,
        Large = 0x1,
    }
}

namespace C1.Svg
{
    using System;

    [Flags()]
    enum SvgArcSweep
    {
        Negative = 0x0,
        Positive = 0x1,
    }
}

#endregion

#region ** util

namespace C1.Util
{
    using System;

    /// <summary>
    /// Definitions for Bidirectional Character Types, as defined by the
    /// Unicode Bidirectional Algorithm http://www.unicode.org/reports/tr9/
    /// </summary>
    /// <remarks>
    /// The standard command-line tool for extracting this data from the Unicode tables is:
    ///    prop-dump --format hex UnicodeData.txt --filter a_bidi
    /// More details on the specific classes can be read at http://www.unicode.org/reports/tr44/#Bidi_Class_Values .
    /// The files driving this information are at http://www.unicode.org/Public/UNIDATA/UnicodeData.txt .
    /// </remarks>
    public enum BidiClass : byte
    {
        /// <summary>
        /// Arabic Letter
        /// </summary>
        AL = 0,
        /// <summary>
        /// Arabic Number
        /// </summary>
        AN = 0x01,
        /// <summary>
        /// Paragraph Separator
        /// </summary>
        B = 0x02,
        /// <summary>
        /// Boundary Neutral
        /// </summary>
        BN = 0x03,
        /// <summary>
        /// Common Number Separator
        /// </summary>
        CS = 0x04,
        /// <summary>
        /// European Number
        /// </summary>
        EN = 0x05,
        /// <summary>
        /// European Number Separator
        /// </summary>
        ES = 0x06,
        /// <summary>
        /// European Number Terminator
        /// </summary>
        ET = 0x07,
        /// <summary>
        /// First Strong Isolate
        /// </summary>
        FSI = 0x08,
        /// <summary>
        /// Left To Right
        /// </summary>
        L = 0x09,
        /// <summary>
        /// Left To Right Embedding
        /// </summary>
        LRE = 0x0A,
        /// <summary>
        /// Left To Right Isolate
        /// </summary>
        LRI = 0x0B,
        /// <summary>
        /// Left To Right Override
        /// </summary>
        LRO = 0x0C,
        /// <summary>
        /// Nonspacing Mark
        /// </summary>
        NSM = 0x0D,
        /// <summary>
        /// Other Neutral
        /// </summary>
        ON = 0x0E,
        /// <summary>
        /// Pop Directional Format
        /// </summary>
        PDF = 0x0F,
        /// <summary>
        /// Pop Directional Isolate
        /// </summary>
        PDI = 0x10,
        /// <summary>
        /// Right To Left
        /// </summary>
        R = 0x11,
        /// <summary>
        /// Right To Left Embedding
        /// </summary>
        RLE = 0x12,
        /// <summary>
        /// Right To Left Isolate
        /// </summary>
        RLI = 0x13,
        /// <summary>
        /// Right To Left Override
        /// </summary>
        RLO = 0x14,
        /// <summary>
        /// Segment Separator
        /// </summary>
        S = 0x15,
        /// <summary>
        /// White Space
        /// </summary>
        WS = 0x16
    }
}

namespace C1.Util
{
    using System;

    /// <summary>
    /// No values are given, so reordering members changes their numbers.
    /// </summary>
    internal enum BrushTypeEnum
    {
        SolidColor,
        HatchFill,
        TextureFill,
        PathGradient,
        LinearGradient
    }
}

namespace C1.Util
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Collections.Generic;

    /// <summary>
    /// East asian width from LineBreak.txt.
    /// A = Ambiguous (may resolve as narrow or wide depending on context)
    /// F = Fullwidth (East Asian fullwidth characters)
    /// H = Halfwidth (East Asian halfwidth characters and a few other Katakana)
    /// Na = Narrow (Characters that have explicit East Asian narrow counterparts)
    /// N = Neutral (Not East Asian, to be treated as Narrow by default)
    /// W = Wide (East Asian wide, typical ideographic character)
    /// </summary>
    internal enum EastAsianWidth : byte
    {
        /// <summary>
        /// No values are given, so each member's number comes from its position.
        /// </summary>
        A,
        F,
        H,
        N,
        Na,
        W
    }
}

namespace C1.Util
{
    using System;

    /// <summary>
    /// General category from UnicodeData.txt .
    /// </summary>
    public enum GeneralCategory : byte
    {
        /// <summary> Unicode general category Lu </summary>
        Lu = 0,
        /// <summary> Unicode general category Ll </summary>
        Ll,
        /// <summary> Unicode general category Lt </summary>
        Lt,
        /// <summary> Unicode general category Lm </summary>
        Lm,
        /// <summary> Unicode general category Lo </summary>
        Lo,
        /// <summary> Unicode general category Mn </summary>
        Mn,
        /// <summary> Unicode general category Mc </summary>
        Mc,
        /// <summary> Unicode general category Me </summary>
        Me,
        /// <summary> Unicode general category Nd </summary>
        Nd,
        /// <summary> Unicode general category Nl </summary>
        Nl,
        /// <summary> Unicode general category No </summary>
        No,
        /// <summary> Unicode general category Pc </summary>
        Pc,
        /// <summary> Unicode general category Pd </summary>
        Pd,
        /// <summary> Unicode general category Ps </summary>
        Ps,
        /// <summary> Unicode general category Pe </summary>
        Pe,
        /// <summary> Unicode general category Pi </summary>
        Pi,
        /// <summary> Unicode general category Pf </summary>
        Pf,
        /// <summary> Unicode general category Po </summary>
        Po,
        /// <summary> Unicode general category Sm </summary>
        Sm,
        /// <summary> Unicode general category Sc </summary>
        Sc,
        /// <summary> Unicode general category Sk </summary>
        Sk,
        /// <summary> Unicode general category So </summary>
        So,
        /// <summary> Unicode general category Zs </summary>
        Zs,
        /// <summary> Unicode general category Zl </summary>
        Zl,
        /// <summary> Unicode general category Zp </summary>
        Zp,
        /// <summary> Unicode general category Cc </summary>
        Cc,
        /// <summary> Unicode general category Cf </summary>
        Cf,
        /// <summary> Unicode general category Cs </summary>
        Cs,
        /// <summary> Unicode general category Co </summary>
        Co,
        /// <summary> Unicode general category Cn </summary>
        Cn
    }
}

namespace C1.Util
{
    using System;

    /// <summary>
    /// Definitions for Grapheme_Cluster_Break for managing text editing.
    ///
    /// See http://www.unicode.org/reports/tr29/
    /// </summary>
    internal enum GraphemeBreak : byte
    {
        /// <summary>
        /// The values are explicit and contiguous, from 0x00 to 0x11.
        /// </summary>
        Control = 0x00,
        CR = 0x01,
        E_Base = 0x02,
        E_Base_GAZ = 0x03,
        E_Modifier = 0x04,
        Extend = 0x05,
        Glue_After_Zwj = 0x06,
        L = 0x07,
        LF = 0x08,
        LV = 0x09,
        LVT = 0x0A,
        Prepend = 0x0B,
        Regional_Indicator = 0x0C,
        SpacingMark = 0x0D,
        T = 0x0E,
        V = 0x0F,
        Other = 0x10,
        ZWJ = 0x11
    }
}

namespace C1.Util
{
    using System;

    /// <summary>
    /// Joining Group (Derived) for Arabic shaping, etc.
    /// </summary>
    public enum JoiningGroup : byte
    {
        /// <summary>
        /// The values are explicit and contiguous, from 0x00 to 0x63, with members in alphabetical
        /// order. A new member placed in order would renumber all the members after it.
        /// </summary>
        African_Feh = 0x00,
        African_Noon = 0x01,
        African_Qaf = 0x02,
        Ain = 0x03,
        Alaph = 0x04,
        Alef = 0x05,
        Beh = 0x06,
        Beth = 0x07,
        Burushaski_Yeh_Barree = 0x08,
        Dal = 0x09,
        Dalath_Rish = 0x0A,
        E = 0x0B,
        Farsi_Yeh = 0x0C,
        Fe = 0x0D,
        Feh = 0x0E,
        Final_Semkath = 0x0F,
        Gaf = 0x10,
        Gamal = 0x11,
        Hah = 0x12,
        He = 0x13,
        Heh = 0x14,
        Heh_Goal = 0x15,
        Heth = 0x16,
        Kaf = 0x17,
        Kaph = 0x18,
        Khaph = 0x19,
        Knotted_Heh = 0x1A,
        Lam = 0x1B,
        Lamadh = 0x1C,
        Malayalam_Bha = 0x1D,
        Malayalam_Ja = 0x1E,
        Malayalam_Lla = 0x1F,
        Malayalam_Llla = 0x20,
        Malayalam_Nga = 0x21,
        Malayalam_Nna = 0x22,
        Malayalam_Nnna = 0x23,
        Malayalam_Nya = 0x24,
        Malayalam_Ra = 0x25,
        Malayalam_Ssa = 0x26,
        Malayalam_Tta = 0x27,
        Manichaean_Aleph = 0x28,
        Manichaean_Ayin = 0x29,
        Manichaean_Beth = 0x2A,
        Manichaean_Daleth = 0x2B,
        Manichaean_Dhamedh = 0x2C,
        Manichaean_Five = 0x2D,
        Manichaean_Gimel = 0x2E,
        Manichaean_Heth = 0x2F,
        Manichaean_Hundred = 0x30,
        Manichaean_Kaph = 0x31,
        Manichaean_Lamedh = 0x32,
        Manichaean_Mem = 0x33,
        Manichaean_Nun = 0x34,
        Manichaean_One = 0x35,
        Manichaean_Pe = 0x36,
        Manichaean_Qoph = 0x37,
        Manichaean_Resh = 0x38,
        Manichaean_Sadhe = 0x39,
        Manichaean_Samekh = 0x3A,
        Manichaean_Taw = 0x3B,
        Manichaean_Ten = 0x3C,
        Manichaean_Teth = 0x3D,
        Manichaean_Thamedh = 0x3E,
        Manichaean_Twenty = 0x3F,
        Manichaean_Waw = 0x40,
        Manichaean_Yodh = 0x41,
        Manichaean_Zayin = 0x42,
        Meem = 0x43,
        Mim = 0x44,
        No_Joining_Group = 0x45,
        Noon = 0x46,
        Nun = 0x47,
        Nya = 0x48,
        Pe = 0x49,
        Qaf = 0x4A,
        Qaph = 0x4B,
        Reh = 0x4C,
        Reversed_Pe = 0x4D,
        Rohingya_Yeh = 0x4E,
        Sad = 0x4F,
        Sadhe = 0x50,
        Seen = 0x51,
        Semkath = 0x52,
        Shin = 0x53,
        Straight_Waw = 0x54,
        Swash_Kaf = 0x55,
        Syriac_Waw = 0x56,
        Tah = 0x57,
        Taw = 0x58,
        Teh_Marbuta = 0x59,
        Teh_Marbuta_Goal = 0x5A,
        Teth = 0x5B,
        Waw = 0x5C,
        Yeh = 0x5D,
        Yeh_Barree = 0x5E,
        Yeh_With_Tail = 0x5F,
        Yudh = 0x60,
        Yudh_He = 0x61,
        Zain = 0x62,
        Zhain = 0x63
    }
}

namespace C1.Util
{
    using System;

    /// <summary>
    /// Joining type (derived) from DerivedJoiningType.txt.
    /// </summary>
    public enum JoiningType : byte
    {
        /// <summary>
        /// The values are explicit and contiguous, from 0x00 to 0x05.
        /// </summary>
        C = 0x00,
        D = 0x01,
        L = 0x02,
        R = 0x03,
        T = 0x04,
        U = 0x05
    }
}

namespace C1.Util
{
    using System;

    /// <summary>
    /// http://www.unicode.org/reports/tr14/
    /// </summary>
    /// <remarks>
    /// Implementation note: the line breaker has its own internal classification
    /// scheme that is almost, but not quite, a superset of the LineBreakingClass
    /// enum defined here. The difference is that the line breaker re-classifies
    /// certain characters based on context. This logic is here (rather than in
    /// the CharacterInfo.cs) to try to reduce the possibility the source of confusion.
    /// </remarks>
    public enum LineBreakingClass : byte
    {
        /// <summary>
        /// The values run without gaps from 0x00 to 0x2A. Inserting a member would shift every
        /// value after it.
        /// </summary>
        BK = 0x00,

        CR = 0x01,
        LF = 0x02,
        CM = 0x03,
        NL = 0x04,
        SG = 0x05,
        WJ = 0x06,
        ZW = 0x07,
        GL = 0x08,
        SP = 0x09,
        ZWJ = 0x0A,

        B2 = 0x0B,
        BA = 0x0C,
        BB = 0x0D,
        HY = 0x0E,
        CB = 0x0F,

        CL = 0x10,
        CP = 0x11,
        EX = 0x12,
        IN = 0x13,
        NS = 0x14,
        OP = 0x15,
        QU = 0x16,

        IS = 0x17,
        NU = 0x18,
        PO = 0x19,
        PR = 0x1A,
        SY = 0x1B,

        AI = 0x1C,
        AL = 0x1D,
        CJ = 0x1E,
        EB = 0x1F,
        EM = 0x20,
        H2 = 0x21,
        H3 = 0x22,
        HL = 0x23,
        ID = 0x24,
        JL = 0x25,
        JV = 0x26,
        JT = 0x27,
        RI = 0x28,
        SA = 0x29,
        XX = 0x2A
    }
}

namespace C1.Util
{
    using System;

    /// <summary>
    /// From Script.txt.
    /// </summary>
    public enum ScriptCode : short
    {
        /// <summary>
        /// Inherited, Common and Unknown share their values with Zinh, Zyyy and Zzzz, so converting
        /// those values to a name may give either alias.
        /// </summary>
        Inherited = 994,
        Common = 998,
        Unknown = 999,

        /// <summary>
        /// Adlam
        /// </summary>
        Adlm = 166,

        /// <summary>
        /// Afaka
        /// </summary>
        Afak = 439,

        /// <summary>
        /// Caucasian Albanian
        /// </summary>
        Aghb = 239,

        /// <summary>
        /// Ahom, Tai Ahom
        /// </summary>
        Ahom = 338,

        /// <summary>
        /// Arabic
        /// </summary>
        Arab = 160,

        /// <summary>
        /// Aramaic
        /// </summary>
        Aran = 161,

        /// <summary>
        /// Imperial Aramaic
        /// </summary>
        Armi = 124,

        /// <summary>
        /// Armenian
        /// </summary>
        Armn = 230,

        /// <summary>
        /// Avestan
        /// </summary>
        Avst = 134,

        /// <summary>
        /// Balinese
        /// </summary>
        Bali = 360,

        /// <summary>
        /// Bamum
        /// </summary>
        Bamu = 435,

        /// <summary>
        /// Bassa Vah
        /// </summary>
        Bass = 259,

        /// <summary>
        /// Batak
        /// </summary>
        Batk = 365,

        /// <summary>
        /// Bengali
        /// </summary>
        Beng = 325,

        /// <summary>
        /// Bhaiksuki
        /// </summary>
        Bhks = 334,

        /// <summary>
        /// Blissymbols
        /// </summary>
        Blis = 550,

        /// <summary>
        /// Bopomofo
        /// </summary>
        Bopo = 285,

        /// <summary>
        /// Brahmi
        /// </summary>
        Brah = 300,

        /// <summary>
        /// Braille
        /// </summary>
        Brai = 570,

        /// <summary>
        /// Buginese
        /// </summary>
        Bugi = 367,

        /// <summary>
        /// Buhid
        /// </summary>
        Buhd = 372,

        /// <summary>
        /// Chakma
        /// </summary>
        Cakm = 349,

        /// <summary>
        /// Unified Canadian Aboriginal Syllabics
        /// </summary>
        Cans = 440,

        /// <summary>
        /// Carian
        /// </summary>
        Cari = 201,

        /// <summary>
        /// Cham
        /// </summary>
        Cham = 358,

        /// <summary>
        /// Cherokee
        /// </summary>
        Cher = 445,

        /// <summary>
        /// Cirth
        /// </summary>
        Cirt = 291,

        /// <summary>
        /// Coptic
        /// </summary>
        Copt = 204,

        /// <summary>
        /// Cypriot
        /// </summary>
        Cprt = 403,

        /// <summary>
        /// Cyrillic
        /// </summary>
        Cyrl = 220,

        /// <summary>
        /// Cyrillic (Old Church Slavonic variant)
        /// </summary>
        Cyrs = 221,

        /// <summary>
        /// Devanagari
        /// </summary>
        Deva = 315,

        /// <summary>
        /// Dogra
        /// </summary>
        Dogr = 328,

        /// <summary>
        /// Deseret
        /// </summary>
        Dsrt = 250,

        /// <summary>
        /// Duployan
        /// </summary>
        Dupl = 755,

        /// <summary>
        /// Egyptian demotic
        /// </summary>
        Egyd = 70,

        /// <summary>
        /// Egyptian hieratic
        /// </summary>
        Egyh = 60,

        /// <summary>
        /// Egyptian hieroglyphs
        /// </summary>
        Egyp = 50,

        /// <summary>
        /// Elbasan
        /// </summary>
        Elba = 226,

        /// <summary>
        /// Ethiopic
        /// </summary>
        Ethi = 430,

        /// <summary>
        /// Khutsuri
        /// </summary>
        Geok = 241,

        /// <summary>
        /// Georgian
        /// </summary>
        Geor = 240,

        /// <summary>
        /// Glagolitic
        /// </summary>
        Glag = 225,

        /// <summary>
        /// Gunjala Gondi
        /// </summary>
        Gong = 312,

        /// <summary>
        /// Masaram Gondi
        /// </summary>
        Gonm = 313,

        /// <summary>
        /// Gothic
        /// </summary>
        Goth = 206,

        /// <summary>
        /// Grantha
        /// </summary>
        Gran = 343,

        /// <summary>
        /// Greek
        /// </summary>
        Grek = 200,

        /// <summary>
        /// Gujarati
        /// </summary>
        Gujr = 320,

        /// <summary>
        /// Gurmukhi
        /// </summary>
        Guru = 310,

        /// <summary>
        /// Han with Bopomofo (alias for Han + Bopomofo)
        /// </summary>
        Hanb = 503,

        /// <summary>
        /// Hangul
        /// </summary>
        Hang = 286,

        /// <summary>
        /// Han (Hanzi, Kanji, Hanja)
        /// </summary>
        Hani = 500,

        /// <summary>
        /// Hanunoo (Hanunóo)
        /// </summary>
        Hano = 371,

        /// <summary>
        /// Simplified Han (alias for Han + Simplified_Variant)
        /// </summary>
        Hans = 501,

        /// <summary>
        /// Traditional Han (alias for Han + Traditional_Variant)
        /// </summary>
        Hant = 502,

        /// <summary>
        /// Hatran
        /// </summary>
        Hatr = 127,

        /// <summary>
        /// Hebrew
        /// </summary>
        Hebr = 125,

        /// <summary>
        /// Hiragana
        /// </summary>
        Hira = 410,

        /// <summary>
        /// Anatolian Hieroglyphs, Luwian Hieroglyphs
        /// </summary>
        Hluw = 80,

        /// <summary>
        /// Pahawh Hmong
        /// </summary>
        Hmng = 450,

        /// <summary>
        /// Katakana + Hiragana (alias for Hiragana + Katakana)
        /// </summary>
        Hrkt = 412,

        /// <summary>
        /// Old Hungarian (Hungarian Runic)
        /// </summary>
        Hung = 176,

        /// <summary>
        /// Indus (Harappan)
        /// </summary>
        Inds = 610,

        /// <summary>
        /// Old Italic (Etruscan, Oscan, etc.)
        /// </summary>
        Ital = 210,

        /// <summary>
        /// Hangul
        /// </summary>
        Jamo = 284,

        /// <summary>
        /// Javanese
        /// </summary>
        Java = 361,

        /// <summary>
        /// Han + Hiragana + Katakana (alias for Han + Hiragana + Katakana)
        /// </summary>
        Jpan = 413,

        /// <summary>
        /// Jurchen
        /// </summary>
        Jurc = 510,

        /// <summary>
        /// Kayah Li
        /// </summary>
        Kali = 357,

        /// <summary>
        /// Katakana
        /// </summary>
        Kana = 411,

        /// <summary>
        /// Kharoshthi
        /// </summary>
        Khar = 305,

        /// <summary>
        /// Khmer
        /// </summary>
        Khmr = 355,

        /// <summary>
        /// Khojki
        /// </summary>
        Khoj = 322,

        /// <summary>
        /// Khitan large script
        /// </summary>
        Kitl = 505,

        /// <summary>
        /// Khitan small script
        /// </summary>
        Kits = 288,

        /// <summary>
        /// Kannada
        /// </summary>
        Knda = 345,

        /// <summary>
        /// Han + Hangul (alias for Hangul + Han)
        /// </summary>
        Kore = 287,

        /// <summary>
        /// Kpelle
        /// </summary>
        Kpel = 436,

        /// <summary>
        /// Kaithi
        /// </summary>
        Kthi = 317,

        /// <summary>
        /// Tai Tham (Lanna)
        /// </summary>
        Lana = 351,

        /// <summary>
        /// Lao
        /// </summary>
        Laoo = 356,

        /// <summary>
        /// Latin (Fraktur variant)
        /// </summary>
        Latf = 217,

        /// <summary>
        /// Latin (Gaelic variant)
        /// </summary>
        Latg = 216,

        /// <summary>
        /// Latin
        /// </summary>
        Latn = 215,

        /// <summary>
        /// Leke (Loma-Kpelle-Kissi)
        /// </summary>
        Leke = 364,

        /// <summary>
        /// Lepcha (Róng)
        /// </summary>
        Lepc = 335,

        /// <summary>
        /// Limbu
        /// </summary>
        Limb = 336,

        /// <summary>
        /// Linear A
        /// </summary>
        Lina = 400,

        /// <summary>
        /// Linear B
        /// </summary>
        Linb = 401,

        /// <summary>
        /// Lisu (Fraser)
        /// </summary>
        Lisu = 399,

        /// <summary>
        /// Loma
        /// </summary>
        Loma = 437,

        /// <summary>
        /// Lycian
        /// </summary>
        Lyci = 202,

        /// <summary>
        /// Lydian
        /// </summary>
        Lydi = 116,

        /// <summary>
        /// Mahajani
        /// </summary>
        Mahj = 314,

        /// <summary>
        /// Makasar
        /// </summary>
        Maka = 366,

        /// <summary>
        /// Mandaic, Mandaean
        /// </summary>
        Mand = 140,

        /// <summary>
        /// Manichaean
        /// </summary>
        Mani = 139,

        /// <summary>
        /// Marchen
        /// </summary>
        Marc = 332,

        /// <summary>
        /// Mayan hieroglyphs
        /// </summary>
        Maya = 90,

        /// <summary>
        /// Medefaidrin (Oberi Okaime, Oberi Ɔkaimɛ)
        /// </summary>
        Medf = 265,

        /// <summary>
        /// Mende Kikakui
        /// </summary>
        Mend = 438,

        /// <summary>
        /// Meroitic Cursive
        /// </summary>
        Merc = 101,

        /// <summary>
        /// Meroitic Hieroglyphs
        /// </summary>
        Mero = 100,

        /// <summary>
        /// Malayalam
        /// </summary>
        Mlym = 347,

        /// <summary>
        /// Modi, Moḍī
        /// </summary>
        Modi = 324,

        /// <summary>
        /// Mongolian
        /// </summary>
        Mong = 145,

        /// <summary>
        /// Moon (Moon code, Moon script, Moon type)
        /// </summary>
        Moon = 218,

        /// <summary>
        /// Mro, Mru
        /// </summary>
        Mroo = 264,

        /// <summary>
        /// Meitei Mayek (Meithei, Meetei)
        /// </summary>
        Mtei = 337,

        /// <summary>
        /// Multani
        /// </summary>
        Mult = 323,

        /// <summary>
        /// Myanmar (Burmese)
        /// </summary>
        Mymr = 350,

        /// <summary>
        /// Old North Arabian (Ancient North Arabian)
        /// </summary>
        Narb = 106,

        /// <summary>
        /// Nabataean
        /// </summary>
        Nbat = 159,

        /// <summary>
        /// Newa, Newar, Newari, Nepāla lipi
        /// </summary>
        Newa = 333,

        /// <summary>
        /// Nakhi Geba ('Na-'Khi ²Ggŏ-¹baw, Naxi Geba)
        /// </summary>
        Nkgb = 420,

        /// <summary>
        /// N’Ko
        /// </summary>
        Nkoo = 165,

        /// <summary>
        /// Nüshu
        /// </summary>
        Nshu = 499,

        /// <summary>
        /// Ogham
        /// </summary>
        Ogam = 212,

        /// <summary>
        /// Ol Chiki (Ol Cemet’, Ol, Santali)
        /// </summary>
        Olck = 261,

        /// <summary>
        /// Old Turkic, Orkhon Runic
        /// </summary>
        Orkh = 175,

        /// <summary>
        /// Oriya
        /// </summary>
        Orya = 327,

        /// <summary>
        /// Osage
        /// </summary>
        Osge = 219,

        /// <summary>
        /// Osmanya
        /// </summary>
        Osma = 260,

        /// <summary>
        /// Palmyrene
        /// </summary>
        Palm = 126,

        /// <summary>
        /// Pau Cin Hau
        /// </summary>
        Pauc = 263,

        /// <summary>
        /// Old Permic
        /// </summary>
        Perm = 227,

        /// <summary>
        /// Phags-pa
        /// </summary>
        Phag = 331,

        /// <summary>
        /// Inscriptional Pahlavi
        /// </summary>
        Phli = 131,

        /// <summary>
        /// Psalter Pahlavi
        /// </summary>
        Phlp = 132,

        /// <summary>
        /// Book Pahlavi
        /// </summary>
        Phlv = 133,

        /// <summary>
        /// Phoenician
        /// </summary>
        Phnx = 115,

        /// <summary>
        /// Klingon
        /// </summary>
        Piqd = 293,

        /// <summary>
        /// Miao (Pollard)
        /// </summary>
        Plrd = 282,

        /// <summary>
        /// Inscriptional Parthian
        /// </summary>
        Prti = 130,

        /// <summary>
        /// Private use (start)
        /// </summary>
        Qaaa = 900,

        /// <summary>
        /// Private use
        /// </summary>
        Qabx = 949,

        /// <summary>
        /// Rejang (Redjang, Kaganga)
        /// </summary>
        Rjng = 363,

        /// <summary>
        /// Rongorongo
        /// </summary>
        Roro = 620,

        /// <summary>
        /// Runic
        /// </summary>
        Runr = 211,

        /// <summary>
        /// Samaritan
        /// </summary>
        Samr = 123,

        /// <summary>
        /// Sarati
        /// </summary>
        Sara = 292,

        /// <summary>
        /// Old South Arabian
        /// </summary>
        Sarb = 105,

        /// <summary>
        /// Saurashtra
        /// </summary>
        Saur = 344,

        /// <summary>
        /// SignWriting
        /// </summary>
        Sgnw = 95,

        /// <summary>
        /// Shavian (Shaw)
        /// </summary>
        Shaw = 281,

        /// <summary>
        /// Sharada, Śāradā
        /// </summary>
        Shrd = 319,

        /// <summary>
        /// Siddham, Siddhaṃ, Siddhamātṛkā
        /// </summary>
        Sidd = 302,

        /// <summary>
        /// Khudawadi, Sindhi
        /// </summary>
        Sind = 318,

        /// <summary>
        /// Sinhala
        /// </summary>
        Sinh = 348,

        /// <summary>
        /// Sora Sompeng
        /// </summary>
        Sora = 398,

        /// <summary>
        /// Soyombo
        /// </summary>
        Soyo = 329,

        /// <summary>
        /// Sundanese
        /// </summary>
        Sund = 362,

        /// <summary>
        /// Syloti Nagri
        /// </summary>
        Sylo = 316,

        /// <summary>
        /// Syriac
        /// </summary>
        Syrc = 135,

        /// <summary>
        /// Syriac (Estrangelo variant)
        /// </summary>
        Syre = 138,

        /// <summary>
        /// Syriac (Western variant)
        /// </summary>
        Syrj = 137,

        /// <summary>
        /// Syriac (Eastern variant)
        /// </summary>
        Syrn = 136,

        /// <summary>
        /// Tagbanwa
        /// </summary>
        Tagb = 373,

        /// <summary>
        /// Takri, Ṭākrī, Ṭāṅkrī
        /// </summary>
        Takr = 321,

        /// <summary>
        /// Tai Le
        /// </summary>
        Tale = 353,

        /// <summary>
        /// New Tai Lue
        /// </summary>
        Talu = 354,

        /// <summary>
        /// Tamil
        /// </summary>
        Taml = 346,

        /// <summary>
        /// Tangut
        /// </summary>
        Tang = 520,

        /// <summary>
        /// Tai Viet
        /// </summary>
        Tavt = 359,

        /// <summary>
        /// Telugu
        /// </summary>
        Telu = 340,

        /// <summary>
        /// Tengwar
        /// </summary>
        Teng = 290,

        /// <summary>
        /// Tifinagh (Berber)
        /// </summary>
        Tfng = 120,

        /// <summary>
        /// Tagalog (Baybayin, Alibata)
        /// </summary>
        Tglg = 370,

        /// <summary>
        /// Thaana
        /// </summary>
        Thaa = 170,

        /// <summary>
        /// Thai
        /// </summary>
        Thai = 352,

        /// <summary>
        /// Tibetan
        /// </summary>
        Tibt = 330,

        /// <summary>
        /// Tirhuta
        /// </summary>
        Tirh = 326,

        /// <summary>
        /// Ugaritic
        /// </summary>
        Ugar = 40,

        /// <summary>
        /// Vai
        /// </summary>
        Vaii = 470,

        /// <summary>
        /// Visible Speech
        /// </summary>
        Visp = 280,

        /// <summary>
        /// Warang Citi (Varang Kshiti)
        /// </summary>
        Wara = 262,

        /// <summary>
        /// Woleai
        /// </summary>
        Wole = 480,

        /// <summary>
        /// Old Persian
        /// </summary>
        Xpeo = 30,

        /// <summary>
        /// Cuneiform, Sumero-Akkadian
        /// </summary>
        Xsux = 20,

        /// <summary>
        /// Yi
        /// </summary>
        Yiii = 460,

        /// <summary>
        /// Zanabazar Square (Zanabazarin Dörböljin Useg, Xewtee Dörböljin Bichig)
        /// </summary>
        Zanb = 339,

        /// <summary>
        /// Inherited
        /// </summary>
        Zinh = 994,

        /// <summary>
        /// Mathematical notation
        /// </summary>
        Zmth = 995,

        /// <summary>
        /// Emoji
        /// </summary>
        Zsye = 993,

        /// <summary>
        /// Symbols
        /// </summary>
        Zsym = 996,

        /// <summary>
        /// Undetermined
        /// </summary>
        Zxxx = 997,

        /// <summary>
        /// Common
        /// </summary>
        Zyyy = 998,

        /// <summary>
        /// Unknown
        /// </summary>
        Zzzz = 999
    }
}

namespace C1.Util
{
    using System;

    /// <summary>
    /// Flags passed back from <see cref="RunScanner.GetNextGlyph"/>.
    /// </summary>
    [Flags]
    public enum GlyphFlags
    {
        /// <summary>
        /// No flags.
        /// </summary>
        None = 0,

        /// <summary>
        /// Cluster Start.
        /// </summary>
        ClusterStart = 1,

        /// <summary>
        /// Rune (glyph) Start.
        /// </summary>
        RunStart = 2,

        /// <summary>
        /// Glyph substitution run Start.
        /// </summary>
        GSubRunStart = 4,

        /// <summary>
        /// Glyph positioning run Start.
        /// </summary>
        GPosRunStart = 8,

        /// <summary>
        /// Glyph positioning needs break context.
        /// </summary>
        BreakGPosContext = 0x10,

        /// <summary>
        /// Vertical run.
        /// </summary>
        Vertical = 0x20,

        /// <summary>
        /// Sideways run.
        /// </summary>
        Sideways = 0x40,

        /// <summary>
        /// No kerning.
        /// </summary>
        NoKerning = 0x80,

        /// <summary>
        /// Mask for no cursive-connectivity; otherwise, the opposite can't be relied upon
        /// for connectivity to the left due to reordering.
        /// </summary>
        XN = 0,

        /// <summary>
        /// Right X connected.
        /// </summary>
        XR = 0x100,

        /// <summary>
        /// Left X connected.
        /// </summary>
        XL = 0x200,

        /// <summary>
        /// Mask for X connected.
        /// </summary>
        XM = 0x300,

        /// <summary>
        /// Arabic joining mask.
        /// </summary>
        ArabicJoiningMask = XM,

        /// <summary>
        /// Inline object.
        /// </summary>
        IsInlineObject = 0x400,

        /// <summary>
        /// Tab.
        /// </summary>
        IsTab = 0x800,

        /// <summary>
        /// Roman baseline.
        /// </summary>
        RomanBaseline = 0,

        /// <summary>
        /// Ideographic baseline.
        /// </summary>
        IdeographicBaseline = 0x1000,

        /// <summary>
        /// Math baseline.
        /// </summary>
        MathBaseline = 0x2000,

        /// <summary>
        /// Hanging baseline.
        /// </summary>
        HangingBaseline = 0x3000,

        /// <summary>
        /// Mask for baseline values.
        /// </summary>
        BaselineMask = 0x3000,

        /// <summary>
        /// Other class (BaseClass in OpenType).
        /// </summary>
        OtherClass = 0,

        /// <summary>
        /// Base class.
        /// </summary>
        BaseClass = 0x4000,

        /// <summary>
        /// Ligature class.
        /// </summary>
        LigatureClass = 0x8000,

        /// <summary>
        /// Mark class.
        /// </summary>
        MarkClass = 0xC000,

        /// <summary>
        /// Class mask.
        /// </summary>
        ClassMask = 0xC000,

        /// <summary>
        /// No axis advance (e.g., attach to previous glyph) after this rune.
        /// </summary>
        NoAdvance = 0x10000,

        /// <summary>
        /// Tab with alignment.
        /// </summary>
        TabWithAlignment = 0x20000
    }
}

#endregion
