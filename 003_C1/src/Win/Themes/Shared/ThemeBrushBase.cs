using System;
using System.Drawing;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// A background brush of a theme (solid, linear or radial gradient). A theme hands its brushes
	/// over as strings: the kind of the brush followed by its values, one a line.
	/// </summary>
	public abstract class ThemeBrushBase
	{
		/// <summary>
		/// Creates the brush that paints a rectangle; the caller disposes it.
		/// </summary>
		public abstract Brush GetBrush(Rectangle rect);

		/// <summary>
		/// Gets whether the brush depends on the rectangle it paints (gradients do, solid brushes do not).
		/// </summary>
		public virtual bool DependOnRect()
		{
			return true;
		}

		/// <summary>
		/// Gets the name of the kind of brush in its string form.
		/// </summary>
		protected abstract string Kind { get; }

		/// <summary>
		/// Adds the values of the brush to its string form.
		/// </summary>
		private protected abstract void Encode(ValuesStore store);

		/// <summary>
		/// Reads the values of the brush from its string form; false when one is not valid.
		/// </summary>
		private protected abstract bool Decode(ValuesStore store);

		/// <summary>
		/// Gets the string form of the brush.
		/// </summary>
		public string EncodeToString()
		{
			var store = new ValuesStore();
			store.Add(Kind);
			Encode(store);
			return store.GetData();
		}

		/// <summary>
		/// Reads a brush from its string form.
		/// </summary>
		/// <returns>false when the string is not a brush.</returns>
		public static bool TryDecodeFromString(string s, out ThemeBrushBase brush)
		{
			brush = null;
			if (string.IsNullOrEmpty(s))
				return false;
			var store = new ValuesStore(s);
			if (!store.Next())
				return false;
			ThemeBrushBase b;
			switch (store.Value)
			{
				case ThemeSolidBrush.KindName: b = new ThemeSolidBrush(); break;
				case ThemeTwoColorLinearBrush.KindName: b = new ThemeTwoColorLinearBrush(); break;
				case ThemeMultiColorLinearBrush.KindName: b = new ThemeMultiColorLinearBrush(); break;
				case ThemeTwoColorRadialBrush.KindName: b = new ThemeTwoColorRadialBrush(); break;
				case ThemeMultiColorRadialBrush.KindName: b = new ThemeMultiColorRadialBrush(); break;
				default: return false;
			}
			if (!b.Decode(store))
				return false;
			brush = b;
			return true;
		}

		/// <summary>
		/// Gets whether two brushes paint the same (both null counts as equal).
		/// </summary>
		public static bool IsBrushesEqual(ThemeBrushBase b1, ThemeBrushBase b2)
		{
			if (ReferenceEquals(b1, b2))
				return true;
			if (b1 == null || b2 == null)
				return false;
			return b1.EncodeToString() == b2.EncodeToString();
		}

		/// <summary>Reads the next value as a color.</summary>
		private protected static bool NextColor(ValuesStore store, out Color color)
		{
			color = Color.Empty;
			return store.Next() && Utils.Utils.TryColorFromString(store.Value, out color);
		}

		/// <summary>Reads the next value as a number.</summary>
		private protected static bool NextFloat(ValuesStore store, out float value)
		{
			value = 0;
			return store.Next() && float.TryParse(store.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
		}

		/// <summary>Reads the next value as a Boolean.</summary>
		private protected static bool NextBool(ValuesStore store, out bool value)
		{
			value = false;
			return store.Next() && Utils.Utils.TryBoolFromString(store.Value, out value);
		}
	}
}
