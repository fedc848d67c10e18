using System;
using System.Globalization;
using Microsoft.Win32;

namespace C1.Util.Licensing
{
	/// <summary>
	/// Dates the trial keeps in the registry (HKCU\Software\VelteNor\UsageData), stored as binary DateTime values.
	/// </summary>
	internal static class DTStorage
	{
		const string KEYPATH = @"Software\VelteNor\UsageData";

		/// <summary>
		/// Reads a stored date; false (and DateTime.MinValue) when none is stored.
		/// </summary>
		internal static bool GetUtcDateTime(string name, out DateTime value)
		{
			value = DateTime.MinValue;
			try {
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KEYPATH, false)) {
					string s = key == null ? null : key.GetValue(name) as string;
					long binary;
					if (s != null && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out binary)) {
						value = DateTime.FromBinary(binary);
						return true;
					}
				}
			} catch { }
			return false;
		}

		/// <summary>
		/// Today as the trial counts it: the latest day seen so far, so setting the clock back does not give days
		/// back. The default is returned when the registry can't be used.
		/// </summary>
		internal static DateTime GetCurrentUtcDateTime(string name, DateTime defaultValue)
		{
			try {
				DateTime stored;
				DateTime today = DateTime.UtcNow.Date;
				if (GetUtcDateTime(name, out stored) && stored >= today)
					return stored;
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEYPATH))
					key.SetValue(name, today.ToBinary().ToString(CultureInfo.InvariantCulture));
				return today;
			} catch {
				return defaultValue;
			}
		}
	}
}
