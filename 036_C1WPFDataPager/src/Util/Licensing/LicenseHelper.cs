using System;
using System.Windows;

namespace C1.Util.Licensing
{
    /// <summary>
    /// The licence check of this assembly's controls: validated once per process, with the notice
    /// shown on Loaded while unlicensed (the trial of <see cref="ProviderInfo"/>).
    /// </summary>
    internal static class LicenseHelper
    {
        internal static void Validate(Type type, FrameworkElement instance)
        {
            ProviderInfoWPF.ValidateInternal(type, instance);
        }
    }
}
