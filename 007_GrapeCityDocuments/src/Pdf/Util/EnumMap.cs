/*
 * Two-way lookup between enum values and arbitrary objects. It is built either from the enum's own
 * names or from explicit pairs, and a designated unknown value handles unmatched input.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Util
{

  internal class EnumMap<TEnum> where TEnum : struct
  {
    public readonly TEnum UnknownValue;
    public readonly Dictionary<TEnum, object> EnumToObj = new Dictionary<TEnum, object>();
    public readonly Dictionary<object, TEnum> ObjToEnum = new Dictionary<object, TEnum>();

    /// <summary>
    /// Keys each enum value by its ToString name in both directions.
    /// </summary>
    public EnumMap(TEnum unknownValue)
    {
      UnknownValue = unknownValue;
      var values = (TEnum[]) Enum.GetValues(typeof(TEnum));
      for (int i = 0; i < values.Length; i++)
      {
        EnumToObj.Add(values[i], values[i].ToString());
        ObjToEnum.Add(values[i].ToString(), values[i]);
      }
    }

    public EnumMap(TEnum unknownValue, params Tuple<TEnum, object>[] items)
    {
      UnknownValue = unknownValue;
      // Dictionary.Add throws on a repeated key, so each enum value and each object may appear in
      // only one pair.
      foreach (var item in items)
			{
        EnumToObj.Add(item.Item1, item.Item2);
        ObjToEnum.Add(item.Item2, item.Item1);
      }
    }

    /// <summary>
    /// An unmatched object yields UnknownValue instead of throwing.
    /// </summary>
    public TEnum FromObj(object obj)
    {
      if (ObjToEnum.TryGetValue(obj, out var res))
        return res;
      return UnknownValue;
    }

    public object ToObj(TEnum enumValue)
    {
      // Converting UnknownValue is rejected with an exception. Values missing from the map return
      // null.
      if (enumValue.Equals(UnknownValue))
        throw new ArgumentException();
      if(EnumToObj.TryGetValue(enumValue, out object o))
        return o;
      return null;
    }

  } // class EnumMap

} // namespace GrapeCity.Documents.Pdf.Util
