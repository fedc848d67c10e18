using System;
using System.Globalization;

namespace C1.Framework.Html
{
	/// <summary>
	/// A CSS length: a number and its unit (px, pt, pc, in, cm, mm, em, ex or %).
	/// </summary>
	internal struct Unit
	{
		private static readonly string[] _suffixes = { "px", "pt", "pc", "in", "mm", "cm", "%", "em", "ex" };
		private static readonly UnitType[] _types = { UnitType.Pixel, UnitType.Point, UnitType.Pica, UnitType.Inch, UnitType.Mm, UnitType.Cm, UnitType.Percentage, UnitType.Em, UnitType.Ex };

		public Unit(double value, UnitType type)
		{
			Value = value;
			Type = type;
		}

		/// <summary>Gets the number.</summary>
		public double Value { get; private set; }

		/// <summary>Gets the unit.</summary>
		public UnitType Type { get; private set; }

		/// <summary>
		/// Parses a length such as "12px", "1.5em" or "50%"; a number without a unit is in pixels.
		/// </summary>
		/// <exception cref="FormatException">The text is not a length.</exception>
		public static Unit Parse(string s, CultureInfo culture)
		{
			s = s.Trim().ToLowerInvariant();
			UnitType type = UnitType.Pixel;
			for (int i = 0; i < _suffixes.Length; i++)
			{
				if (s.EndsWith(_suffixes[i], StringComparison.Ordinal))
				{
					type = _types[i];
					s = s.Substring(0, s.Length - _suffixes[i].Length).TrimEnd();
					break;
				}
			}
			return new Unit(double.Parse(s, NumberStyles.Float, culture), type);
		}
	}
}
