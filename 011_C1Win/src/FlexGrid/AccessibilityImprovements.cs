using System;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The accessibility features of the .NET Framework in use: level 1 (UI Automation providers) is on
	/// unless the application asks for the legacy features.
	/// </summary>
	internal static class AccessibilityImprovements
	{
		internal static bool Level1
		{
			get
			{
				bool legacy;
				return !AppContext.TryGetSwitch("Switch.UseLegacyAccessibilityFeatures", out legacy) || !legacy;
			}
		}
	}
}
