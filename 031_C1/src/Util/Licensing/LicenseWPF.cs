/*
 * Validates licenses for WPF controls through ProviderInfo and keeps a static per-class flag that
 * records whether any validation has succeeded. While the flag is false, a handler on the
 * control's Loaded event shows the nag and then sets the flag, so later Loaded handlers of that
 * class skip it. ProviderInfoWPFEnt calls ProviderInfoWPF with its nag turned off, so its own flag
 * alone decides whether its nag appears.
 */
namespace C1.Util.Licensing
{
    using System.Windows;

    using System;
    using System.ComponentModel;
    using System.Reflection.Emit;
    using System.Runtime.CompilerServices;
    using System.Windows.Threading;

    [SmartAssembly.Attributes.DoNotObfuscateType]
    static class ProviderInfoWPF
    {
        /// <summary>
        /// Shared by every control validated through this class. It becomes true after a valid
        /// license or after the first Loaded handler runs without one.
        /// </summary>
        static bool _isLicensed = false;
        static internal LicenseInfo Validate(Type type, FrameworkElement instance)
        {
            // By default this tests the domain and allows the nag.
            return Validate(type, instance, true, true);
        }
        static internal void ValidateInternal(Type type, FrameworkElement instance)
        {
            // do not validate if it is already validated
            if (_isLicensed && LicenseManager.UsageMode == LicenseUsageMode.Runtime) {
                return;
            }

            LicenseInfo licInfo = null;
            try
            {
                // This path always passes true for testDomain, unlike the public Validate
                // overload, which lets the caller choose.
                licInfo = ProviderInfo.Validate(type, instance, false, true);
            }
            catch
            {
                // Any exception from validation counts as an unlicensed result and does not
                // propagate.
                licInfo = new LicenseInfo(type, LicenseStatus.Unlicensed);
            }

            // Because this is an OR-assignment, one valid license keeps the flag true even if a
            // later validation fails.
            _isLicensed |= licInfo.IsValid;

            if (!_isLicensed) {
                // The nag waits for the Loaded event, where design mode is read from the instance,
                // and it uses the licInfo captured here.
                instance.Loaded += (s, e) => {
                    if (!_isLicensed) {
                        _isLicensed = true;

                        bool isDesignMode = DesignerProperties.GetIsInDesignMode(instance);
                        ProviderInfo.Nag(type, licInfo, isDesignMode);
                    }
                };
            }
        }
        
        static internal LicenseInfo Validate(Type type, FrameworkElement instance, bool testDomain, bool showNag = true)
        {
            LicenseInfo licInfo = null;
            try
            {
                licInfo = ProviderInfo.Validate(type, instance, false, testDomain);
            }
            catch
            {
                licInfo = new LicenseInfo(type, LicenseStatus.Unlicensed);
            }

            _isLicensed |= licInfo.IsValid;

            // The handler is attached even when the license is valid; it then does nothing. With
            // showNag false, the first Loaded still sets the flag, which also silences later nags
            // from this class.
            instance.Loaded += (s, e) =>
            {
                if (!_isLicensed)
                {
                    _isLicensed = true;

                    bool isDesignMode = DesignerProperties.GetIsInDesignMode(instance);
                    if(showNag)
                    {
                        ProviderInfo.Nag(type, licInfo, isDesignMode);
                    }
                }
            };
            return licInfo;
        }
    }

    [SmartAssembly.Attributes.DoNotObfuscateType]
    static class ProviderInfoWPFEnt
    {
        static bool _isLicensed = false;

        static internal LicenseInfo Validate(Type type, FrameworkElement instance)
        {
            return Validate(type, instance, true);
        }

        static internal LicenseInfo Validate(Type type, FrameworkElement instance, bool testDomain)
        {
            // showNag is false, so ProviderInfoWPF never nags for this call; the nag below depends
            // only on this class's flag.
            var licInfo = ProviderInfoWPF.Validate(type, instance, testDomain, false);
            _isLicensed |= licInfo.IsValid;

            instance.Loaded += (s, e) =>
            {
                if (!_isLicensed)
                {
                    _isLicensed = true;

                    bool isDesignMode = DesignerProperties.GetIsInDesignMode(instance);
                    ProviderInfo.Nag(type, licInfo, isDesignMode);
                }
            };
            return licInfo;
        }
    }
}
