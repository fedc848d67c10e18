using System;
using System.ComponentModel;
using System.Globalization;
using C1.Win.Themes.Serialization;

namespace C1.Win.Themes {
  /// <summary>
  /// Converts the value of the theme items it can reference to and from the string kept in a theme file.
  /// </summary>
  public abstract class ValueConverter {
    /// <summary>
    /// Test if this converter can convert TI.
    /// </summary>
    public abstract bool CanReference(ThemeItem ti);

    /// <summary>
    /// Return the enum type the converter can operate on; null for a converter of other values.
    /// </summary>
    public virtual Type GetEnumType() {
      return null;
    }

    /// <summary>
    /// Returns the value of TI as an invariant string; null when it has no value.
    /// </summary>
    public virtual string ValueToString(ThemeItem ti) {
      if (ti.Value == null)
        return null;
      return Format(ti);
    }

    /// <summary>
    /// Sets the value of TI from an invariant string. A string that does not convert leaves the value
    /// as it was and adds an entry to the log; returns whether the value was set.
    /// </summary>
    public virtual bool ValueFromString(ThemeItem ti, string s, SerializerLog log) {
      try {
        ti.Value = Parse(ti, s);
        return true;
      }
      catch (Exception ex) {
        if (ex is ArgumentException || ex is FormatException || ex is NotSupportedException || ex.InnerException is FormatException) {
          if (log != null)
            log.Add(new SerializerLogItem(ti, ex.Message));
          return false;
        }
        throw;
      }
    }

    /// <summary>
    /// Returns the type converter that writes and reads the value of TI.
    /// </summary>
    protected virtual TypeConverter GetConverter(ThemeItem ti) {
      return TypeDescriptor.GetConverter(ti.ValueType);
    }

    /// <summary>
    /// Returns the value of TI, which is not null, as an invariant string.
    /// </summary>
    protected virtual string Format(ThemeItem ti) {
      return GetConverter(ti).ConvertToString(null, CultureInfo.InvariantCulture, ti.Value);
    }

    /// <summary>
    /// Returns the value for TI that the invariant string S holds; throws when S does not convert.
    /// </summary>
    protected virtual object Parse(ThemeItem ti, string s) {
      return GetConverter(ti).ConvertFromString(null, CultureInfo.InvariantCulture, s);
    }
  }
}
