using System.Collections;
using C1.Util.Internal;

namespace C1.Util.Localization
{
	// A single interface for string tables used by C1 assemblies
	internal class StringTables
	{
        internal static void InitTables(Hashtable htDesc, Hashtable htCat, Hashtable htGetStr, Hashtable htForms)
		{
            // Defaults the locale to the current culture's name.
            InitTables(htDesc, htCat, htGetStr, htForms, System.Globalization.CultureInfo.CurrentCulture.Name);
		}
        internal static void InitTables(Hashtable htDesc, Hashtable htCat, Hashtable htGetStr, Hashtable htForms, string locale)
		{
            // locale is currently ignored.
		}
	}
}
