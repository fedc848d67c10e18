/*
 * Represents a length as a float paired with a unit kind, and converts such values between units
 * by way of inches. Text forms such as "12.5mm" are split into a number and a trailing alphabetic
 * suffix. The suffix is mapped to UnitTypeEnum through a dictionary filled in the static
 * constructor, while the reverse mapping indexes a name array by the enum value. Infinite values
 * pass through every conversion unchanged, and an unhandled unit kind in a conversion throws
 * ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Documents.Common
{
    #region Unit
    /// <summary>
    /// Defines a measurement in Document units.
    /// <para>A document unit is 1/300 inch.</para>
    /// </summary>
    internal struct Unit
    {
#region Static constants
        /// <summary>
        /// Represents zero in document units.
        /// </summary>
        public static readonly Unit Zero = new Unit(0, UnitTypeEnum.Document);
        /// <summary>
        /// Each constant is how many of that unit fit in one inch, and all conversions multiply or
        /// divide by them. InHs has no constant and uses 100 directly.
        /// </summary>
        public const float MmPerInch = 25.4f;
        public const float DocumentUnitsPerInch = 300f;
        public const float PointsPerInch = 72f;
        public const float TwipsPerInch = 1440f;
        public const float PicaPerInch = 6f;
        public const float CmPerInch = 2.54f;
        public const float DisplayPerInch = 75f;
        public const float DipPerInch = 96f;
#endregion
#region Ctors
        static Unit()
        {
            // The keys are lower case because StringToUnitType lowercases its input before the
            // lookup, so "MM" and "mm" both parse.
            s_StringToUnit.Add("doc", UnitTypeEnum.Document);
            s_StringToUnit.Add("in", UnitTypeEnum.Inch);
            s_StringToUnit.Add("mm", UnitTypeEnum.Mm);
            s_StringToUnit.Add("pc", UnitTypeEnum.Pica);
            s_StringToUnit.Add("pt", UnitTypeEnum.Point);
            s_StringToUnit.Add("tw", UnitTypeEnum.Twip);
            s_StringToUnit.Add("inhs", UnitTypeEnum.InHs);
            s_StringToUnit.Add("dsp", UnitTypeEnum.Display);
            s_StringToUnit.Add("cm", UnitTypeEnum.Cm);
            s_StringToUnit.Add("dip", UnitTypeEnum.Dip);
        }
        /// <summary>
        /// Creates a unit value from its string representation.
        /// </summary>
        /// <param name="str">The string to parse.</param>
        public Unit(string str)
        {
            // A parse failure throws a plain Exception whose message quotes the input string and
            // the Unit type.
            if (!TryParse(str, out _value, out _type))
                throw new Exception(string.Format(s_InvalidString, str, typeof(Unit)));
        }
        /// <summary>
        /// Creates a unit value from a number and a unit type.
        /// </summary>
        /// <param name="value">The numeric value.</param>
        /// <param name="unitType">The units.</param>
        public Unit(float value, UnitTypeEnum unitType)
        {
            _value = value;
            _type = unitType;
        }
#endregion // Ctors
#region Methods
        /// <summary>
        /// Returns the unit value as a string.
        /// </summary>
        public override string ToString()
        {
            // Uses the invariant culture so the text reads back through TryParse; for example,
            // 12.5 with Mm gives "12.5mm".
            return _value.ToString(CultureInfo.InvariantCulture) + UnitTypeToString(_type);
        }
#endregion //Methods
        /// <summary>
        /// Converts this value from its own units into the given ones through the static
        /// three-argument Convert.
        /// </summary>
        public float Convert(UnitTypeEnum to)
        {
            return Convert(_value, _type, to);
        }
#region Props
        /// <summary>
        /// Gets the numeric value of the unit.
        /// </summary>
        public float Value
        {
            get
            {
                return _value;
            }
        }
        /// <summary>
        /// Gets the units.
        /// </summary>
        public UnitTypeEnum Units
        {
            get
            {
                return _type;
            }
        }
        public static bool StringToUnitType(string s, ref UnitTypeEnum value)
        {
            // Null or empty input yields false and leaves value as it was passed in.
            if (string.IsNullOrEmpty(s))
                return false;
            s = s.ToLower();
            return s_StringToUnit.TryGetValue(s, out value);
        }
        public static string UnitTypeToString(UnitTypeEnum value)
        {
            // Indexes s_UnitsNames by the enum's integer value, so a value outside the array's
            // range throws IndexOutOfRangeException.
            return s_UnitsNames[(int)value];
        }
#endregion
#region Operators
        /// <summary>
        /// Implicit operator converts a unit value into a string.
        /// </summary>
        public static implicit operator string(Unit value)
        {
            return value.ToString();
        }
        /// <summary>
        /// Implicit operator converts a string into a unit value.
        /// </summary>
        public static implicit operator Unit(string value)
        {
            return new Unit(value);
        }
#endregion //Operators
#region Private
        /// <summary>
        /// The order here must match the integer values of UnitTypeEnum, because UnitTypeToString
        /// indexes this array by them. The strings are the same keys that the static constructor
        /// registers.
        /// </summary>
        private static readonly string[] s_UnitsNames = new string[]
        {
            "doc",
            "in",
            "mm",
            "pc",
            "pt",
            "tw",
            "inhs",
            "dsp",
            "cm",
            "dip"
        };
        private static readonly Dictionary<string, UnitTypeEnum> s_StringToUnit = new Dictionary<string, UnitTypeEnum>();
        private float _value;
        private UnitTypeEnum _type;
#endregion Private
#region Parsing
        static string s_InvalidString = "String [{0}] does not represent an instance of type [{1}].";
#region Parse
        public static bool TryParse(string s, out float value, out UnitTypeEnum units)
        {
            // The outputs are set first so they have defined values on every false return.
            value = 0;
            units = UnitTypeEnum.Document;
            if ((string.IsNullOrEmpty(s)))
                return false;
            // Walks back from the end over letters to find where the unit suffix starts. For
            // "12.5mm", i stops at index 3, giving the number "12.5" and the suffix "mm".
            int i = s.Length - 1;
            while ((i >= 0) && (char.IsLetter(s, i)))
                i--;
            // A string made only of letters has no number part and fails here.
            if (i < 0)
                return false;
            // NumberStyles.Any with the invariant culture accepts forms such as a leading sign,
            // exponents and thousands separators, with '.' as the decimal point.
            if (!float.TryParse(s.Substring(0, i + 1), NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                return false;
            // A bare number such as "72" leaves an empty suffix, which StringToUnitType rejects,
            // so a unit is always required.
            if (!StringToUnitType(s.Substring(i + 1), ref units))
                return false;
            return true;
        }
        public static bool TryParse(string s, out Unit unit)
        {
            float value = 0;
            UnitTypeEnum units = UnitTypeEnum.Document;
            if (TryParse(s, out value, out units))
            {
                unit = new Unit(value, units);
                return true;
            }
            else
            {
                // On failure the out value is Zero, that is, 0 document units.
                unit = Zero;
                return false;
            }
        }
        public static Unit Parse(string s)
        {
            Unit value;
            if (TryParse(s, out value))
                return value;
            throw new Exception(string.Format(s_InvalidString, s, typeof(Unit)));
        }
#endregion Parse
#endregion Parsing
#region Conversion
        /// <summary>
        /// Converts a pixel measurement at fromDpi into the target unit: value / fromDpi gives
        /// inches, which are then scaled by the unit's per-inch count. For example, 150 pixels at
        /// 300 dpi to Point is 150 * 72 / 300 = 36.
        /// </summary>
        public static float Convert(float value, float fromDpi, UnitTypeEnum to)
        {
            if (double.IsPositiveInfinity(value) || double.IsNegativeInfinity(value))
                return value;
            switch (to)
            {
                case UnitTypeEnum.Document:
                    return value * DocumentUnitsPerInch / fromDpi;
                case UnitTypeEnum.Inch:
                    return value / fromDpi;
                case UnitTypeEnum.InHs:
                    return value * 100 / fromDpi;
                case UnitTypeEnum.Mm:
                    return value * MmPerInch / fromDpi;
                case UnitTypeEnum.Pica:
                    return value * PicaPerInch / fromDpi;
                case UnitTypeEnum.Point:
                    return value * PointsPerInch / fromDpi;
                case UnitTypeEnum.Twip:
                    return value * TwipsPerInch / fromDpi;
                case UnitTypeEnum.Display:
                    return value * DisplayPerInch / fromDpi;
                case UnitTypeEnum.Cm:
                    return value * CmPerInch / fromDpi;
                case UnitTypeEnum.Dip:
                    return value * DipPerInch / fromDpi;
            }
            throw new ArgumentException();
        }
        /// <summary>
        /// The inverse of the previous overload: it turns a value in the given unit into pixels at
        /// toDpi. For example, 36 points at 300 dpi is 36 / 72 * 300 = 150.
        /// </summary>
        public static float Convert(float value, UnitTypeEnum from, float toDpi)
        {
            if (double.IsPositiveInfinity(value) || double.IsNegativeInfinity(value))
                return value;
            switch (from)
            {
                case UnitTypeEnum.Document:
                    return value / DocumentUnitsPerInch * toDpi;
                case UnitTypeEnum.Inch:
                    return value * toDpi;
                case UnitTypeEnum.InHs:
                    return value / 100 * toDpi;
                case UnitTypeEnum.Mm:
                    return value / MmPerInch * toDpi;
                case UnitTypeEnum.Pica:
                    return value / PicaPerInch * toDpi;
                case UnitTypeEnum.Point:
                    return value / PointsPerInch * toDpi;
                case UnitTypeEnum.Twip:
                    return value / TwipsPerInch * toDpi;
                case UnitTypeEnum.Display:
                    return value / DisplayPerInch * toDpi;
                case UnitTypeEnum.Cm:
                    return value / CmPerInch * toDpi;
                case UnitTypeEnum.Dip:
                    return value / DipPerInch * toDpi;
            }
            throw new ArgumentException();
        }
        /// <summary>
        /// Converts between two units in two stages, first into inches (iv) and then out of inches.
        /// For example, 72 Point becomes iv = 1, which is 300 Document units.
        /// </summary>
        public static float Convert(float value, UnitTypeEnum from, UnitTypeEnum to)
        {
            // Equal units return the value untouched, which also skips the rounding the two-stage
            // float path can add.
            if (from == to || double.IsPositiveInfinity(value) || double.IsNegativeInfinity(value))
                return value;
            float iv = 0;
            switch (from)
            {
                case UnitTypeEnum.Document:
                    iv = value / DocumentUnitsPerInch;
                    break;
                case UnitTypeEnum.Inch:
                    iv = value;
                    break;
                case UnitTypeEnum.InHs:
                    iv = value / 100;
                    break;
                case UnitTypeEnum.Mm:
                    iv = value / MmPerInch;
                    break;
                case UnitTypeEnum.Pica:
                    iv = value / PicaPerInch;
                    break;
                case UnitTypeEnum.Point:
                    iv = value / PointsPerInch;
                    break;
                case UnitTypeEnum.Twip:
                    iv = value / TwipsPerInch;
                    break;
                case UnitTypeEnum.Display:
                    iv = value / DisplayPerInch;
                    break;
                case UnitTypeEnum.Cm:
                    iv = value / CmPerInch;
                    break;
                case UnitTypeEnum.Dip:
                    iv = value / DipPerInch;
                    break;
                default:
                    throw new ArgumentException();
            }
            switch (to)
            {
                case UnitTypeEnum.Document:
                    return iv * DocumentUnitsPerInch;
                case UnitTypeEnum.Inch:
                    return iv;
                case UnitTypeEnum.InHs:
                    return iv * 100;
                case UnitTypeEnum.Mm:
                    return iv * MmPerInch;
                case UnitTypeEnum.Pica:
                    return iv * PicaPerInch;
                case UnitTypeEnum.Point:
                    return iv * PointsPerInch;
                case UnitTypeEnum.Twip:
                    return iv * TwipsPerInch;
                case UnitTypeEnum.Display:
                    return iv * DisplayPerInch;
                case UnitTypeEnum.Cm:
                    return iv * CmPerInch;
                case UnitTypeEnum.Dip:
                    return iv * DipPerInch;
            }
            throw new ArgumentException();
        }
#endregion Conversion
    }
    #endregion Unit
}
