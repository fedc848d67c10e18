// Stand-in for the web licensing runtime's C1GCWebLicenseProvider, a licence server that can't be had here.
// It always refuses: no licence, no licensed product, no trial days.
using System;
using System.ComponentModel;

namespace GrapeCity.Common
{
    public class C1GCWebLicenseProvider : LicenseProvider
    {
        Action _aboutBox;

        public C1GCWebLicenseProvider(Type type)
        {
        }

        /// <summary>
        /// The about box the runtime would show while it validates.
        /// </summary>
        public void SetAboutBox(Action showAboutBox)
        {
            _aboutBox = showAboutBox;
        }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
            {
                throw new LicenseException(type, instance, "No licence server is reachable.");
            }

            return null;
        }

        public Product GetLicensedProduct()
        {
            return null;
        }

        public int GetTrialDaysRemaining()
        {
            return 0;
        }

        /// <summary>
        /// A product the runtime licenses.
        /// </summary>
        public class Product
        {
            public string Name { get; set; }
        }
    }
}
