/*
 * Reads typed elements of a PDF array by index, as extension methods on IPdfArrayHolder. Most
 * element kinds (int, bool, float, name, string, dictionary) follow one pattern. A strict Get
 * resolves a PdfRef with GetValue and throws PdfInvalidArrayValueTypeException on a type mismatch.
 * A TryGet resolves with TryGetValue and returns false with no log entry when the reference cannot
 * be resolved; on a mismatch it adds a LogEntryInvalidArrayValueType to the static
 * PdfDocument.ParserLog, if one is set. Default-value overloads and whole-array converters are
 * built on these two, while the Ref and RealValue families differ as noted on them.
 */
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Pdf.Spec
{
  /// <summary>
  /// Nothing here checks the index against pah.Value.Count, so an out-of-range index fails in the
  /// indexer of pah.Value rather than through the Try path.
  /// </summary>
  internal static class IPdfArrayHolderExt
  {
    /// <summary>
    /// Returns object that parser returned, example: Dest
    /// </summary>
    public static TResult GetObject<TResult, TBase, TValue>(this IPdfArrayHolder pah, PdfDocument doc, int index, PdfObjParser<TBase, TValue> parser)
       where TResult : class, TBase
       where TBase : class, IPdfIndirectSerializableObject
    {
      // The raw element goes to the parser as it is, possibly still a PdfRef, together with the
      // document's parser, which is assumed to resolve it.
      return parser.Parse<TResult>(doc.Parser, pah.Value[index]);
    }

    /// <summary>
    /// The object parsed from the element as the parser's own type.
    /// </summary>
    public static TBase GetObject<TBase, TValue>(this IPdfArrayHolder pah, PdfDocument doc, int index, PdfObjParser<TBase, TValue> parser)
       where TBase : class, IPdfIndirectSerializableObject
    {
      // Fixes TResult to TBase, so callers get the parser's base type without naming a third type
      // argument.
      return GetObject<TBase, TBase, TValue>(pah, doc, index, parser);
    }

    /// <summary>
    /// Rewrites pah.Value in place: each element that is a reference resolving to something other
    /// than a dictionary, stream or array is replaced by that object's value. References to those
    /// three container kinds, and references that do not resolve, are left as they are.
    /// </summary>
    public static void ResolveProperties(this IPdfArrayHolder pah)
    {
      for (var i = 0; i < pah.Value.Count; i++)
      {
        if (pah.Value[i] is PdfRef pdfRef &&
            pdfRef.TryGetReferencedObj(out var o) && !(o is PdfDictObject) && !(o is PdfStreamObject) &&
            !(o is PdfArrayObject))
        {
          // Example: if element 2 is a reference whose target is a plain number, after this step
          // element 2 holds that number directly, and later Get calls no longer go through the
          // reference.
          pah.Value[i] = o.GetValue();
        }
      }
    }

    #region -- Int --

    public static int GetInt(this IPdfArrayHolder pah, int index)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        o = pdfRef.GetValue();
      // Which PDF objects count as an int is decided entirely by TryAsInt.
      if (o.TryAsInt(out int val))
        return val;
      throw new PdfInvalidArrayValueTypeException(index, o, "Int");
    }

    /// <summary>
    /// Set addWarning to false to probe an element without writing to the parser log. The log entry
    /// is added only for a type mismatch, not for an unresolvable reference.
    /// </summary>
    public static bool TryGetInt(this IPdfArrayHolder pah, int index, out int value, bool addWarning = true)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        if (!pdfRef.TryGetValue(out o))
        {
          // An unresolvable reference yields 0 and false without a log entry.
          value = 0;
          return false;
        }
      if (o.TryAsInt(out value))
        return true;
      if (addWarning)
      {
        PdfDocument.ParserLog?.AddItem(new LogEntryInvalidArrayValueType(index, o, "Int"));
      }
      return false;
    }

    /// <summary>
    /// Never throws for a bad element; it logs through TryGetInt (addWarning defaults to true) and
    /// returns defValue.
    /// </summary>
    public static int GetInt(this IPdfArrayHolder pah, int index, int defValue)
    {
      if (pah.TryGetInt(index, out var result))
        return result;
      return defValue;
    }

    /// <summary>
    /// Passing null, or an int? variable, selects this overload, and a plain int literal selects
    /// the one above. Either way the result is the same apart from the nullable return type.
    /// </summary>
    public static int? GetInt(this IPdfArrayHolder pah, int index, int? defValue)
    {
      if (pah.TryGetInt(index, out var result))
        return result;
      return defValue;
    }

    /// <summary>
    /// Fails on the first element that is not an int, through GetInt's exception. An empty array
    /// gives an empty result.
    /// </summary>
    public static int[] AsIntArray(this IPdfArrayHolder pah)
    {
      int[] res = new int[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
        res[i] = pah.GetInt(i);
      return res;
    }

    /// <summary>
    /// Each failing element is replaced by defItemValue, and a warning is logged for each one.
    /// </summary>
    public static int[] AsIntArray(this IPdfArrayHolder pah, int defItemValue)
    {
      int[] res = new int[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
        res[i] = pah.GetInt(i, defItemValue);
      return res;
    }

    /// <summary>
    /// All or nothing: the first failing element stops the loop and null is returned, so at most
    /// one warning is logged. An empty array returns an empty array, not null.
    /// </summary>
    public static int[] TryAsIntArray(this IPdfArrayHolder pah)
    {
      int[] res = new int[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
      {
        if (!pah.TryGetInt(i, out var val))
          return null;
        res[i] = val;
      }
      return res;
    }
    #endregion // Int

    #region -- Bool --

    public static bool GetBool(this IPdfArrayHolder pah, int index)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        o = pdfRef.GetValue();
      if (o.TryAsBool(out bool val))
        return val;
      throw new PdfInvalidArrayValueTypeException(index, o, "Bool");
    }

    /// <summary>
    /// A false result from this method does not by itself mean the element is false; check the
    /// return value before reading value.
    /// </summary>
    public static bool TryGetBool(this IPdfArrayHolder pah, int index, out bool value)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        if (!pdfRef.TryGetValue(out o))
        {
          value = false;
          return false;
        }
      if (o.TryAsBool(out value))
        return true;
      PdfDocument.ParserLog?.AddItem(new LogEntryInvalidArrayValueType(index, o, "Bool"));
      return false;
    }

    /// <summary>
    /// Reads through the nullable overload of TryAsBool and logs under the type label
    /// "NullableBool". On an unresolvable reference, value is null.
    /// </summary>
    public static bool TryGetBool(this IPdfArrayHolder pah, int index, out bool? value)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        if (!pdfRef.TryGetValue(out o))
        {
          value = null;
          return false;
        }
      if (o.TryAsBool(out value))
        return true;
      PdfDocument.ParserLog?.AddItem(new LogEntryInvalidArrayValueType(index, o, "NullableBool"));
      return false;
    }

    public static bool GetBool(this IPdfArrayHolder pah, int index, bool defValue)
    {
      if (pah.TryGetBool(index, out bool result))
        return result;
      return defValue;
    }

    /// <summary>
    /// Uses the nullable TryGetBool, so defValue may be null and is returned unchanged on failure.
    /// </summary>
    public static bool? GetBool(this IPdfArrayHolder pah, int index, bool? defValue)
    {
      if (pah.TryGetBool(index, out bool? result))
        return result;
      return defValue;
    }

    /// <summary>
    /// Reads a nested array at element i, e.g. an array whose element i is itself an array of
    /// booleans. value stays null, and false is returned, if the element is not an array holder or
    /// if any nested item fails TryAsBoolArray.
    /// </summary>
    public static bool TryGetBoolArray(this IPdfArrayHolder pah, int i, out bool[] value)
    {
      value = null;
      var v = pah.Value[i];
      // Unlike the TryGet methods, this resolves the reference with GetValue.
      if (v is PdfRef pdfRef)
        v = pdfRef.GetValue();
      if (v is IPdfArrayHolder iaHolder)
        value = iaHolder.TryAsBoolArray();
      return value != null;
    }

    public static bool[] AsBoolArray(this IPdfArrayHolder pah)
    {
      bool[] res = new bool[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
        res[i] = pah.GetBool(i);
      return res;
    }

    public static bool[] AsBoolArray(this IPdfArrayHolder pah, bool defItemValue)
    {
      bool[] res = new bool[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
        res[i] = pah.GetBool(i, defItemValue);
      return res;
    }

    /// <summary>
    /// Same all-or-nothing rule as TryAsIntArray: null on the first bad element.
    /// </summary>
    public static bool[] TryAsBoolArray(this IPdfArrayHolder pah)
    {
      bool[] res = new bool[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
      {
        if (!pah.TryGetBool(i, out bool val))
          return null;
        res[i] = val;
      }
      return res;
    }
    #endregion // Bool

    #region -- Float --

    public static float GetFloat(this IPdfArrayHolder pah, int index)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        o = pdfRef.GetValue();
      // Which PDF objects count as a float is decided entirely by TryAsFloat.
      if (o.TryAsFloat(out float val))
        return val;
      throw new PdfInvalidArrayValueTypeException(index, o, "Float");
    }

    /// <summary>
    /// Same contract as TryGetInt: 0 and false for an unresolvable reference without logging, and a
    /// "Float" warning on a mismatch unless addWarning is false.
    /// </summary>
    public static bool TryGetFloat(this IPdfArrayHolder pah, int index, out float value, bool addWarning = true)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        if (!pdfRef.TryGetValue(out o))
        {
          value = 0;
          return false;
        }
      if (o.TryAsFloat(out value))
        return true;
      if (addWarning)
      {
        PdfDocument.ParserLog?.AddItem(new LogEntryInvalidArrayValueType(index, o, "Float"));
      }
      return false;
    }

    /// <summary>
    /// Nullable variant: logs as "NullableFloat", and yields null when a reference cannot be
    /// resolved.
    /// </summary>
    public static bool TryGetFloat(this IPdfArrayHolder pah, int index, out float? value)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        if (!pdfRef.TryGetValue(out o))
        {
          value = null;
          return false;
        }
      if (o.TryAsFloat(out value))
        return true;
      PdfDocument.ParserLog?.AddItem(new LogEntryInvalidArrayValueType(index, o, "NullableFloat"));
      return false;
    }

    public static float GetFloat(this IPdfArrayHolder pah, int index, float defValue)
    {
      // The explicit true matches the default, so a failed read is always logged before defValue
      // is returned.
      if (pah.TryGetFloat(index, out float result, true))
        return result;
      return defValue;
    }

    public static float? GetFloat(this IPdfArrayHolder pah, int index, float? defValue)
    {
      if (pah.TryGetFloat(index, out float? result))
        return result;
      return defValue;
    }

    /// <summary>
    /// Reads a nested numeric array held at element i. value is non-null only when that element is
    /// an array holder and every item in it converts through TryGetFloat.
    /// </summary>
    public static bool TryGetFloatArray(this IPdfArrayHolder pah, int i, out float[] value)
    {
      value = null;
      var v = pah.Value[i];
      if (v is PdfRef pdfRef)
        v = pdfRef.GetValue();
      if (v is IPdfArrayHolder iaHolder)
        value = iaHolder.TryAsFloatArray();
      return value != null;
    }

    public static float[] AsFloatArray(this IPdfArrayHolder pah)
    {
      float[] res = new float[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
        res[i] = pah.GetFloat(i);
      return res;
    }

    public static float[] AsFloatArray(this IPdfArrayHolder pah, float defItemValue)
    {
      float[] res = new float[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
        res[i] = pah.GetFloat(i, defItemValue);
      return res;
    }

    /// <summary>
    /// Returns null as soon as one element fails, after logging that element. Elements after it are
    /// not examined.
    /// </summary>
    public static float[] TryAsFloatArray(this IPdfArrayHolder pah)
    {
      float[] res = new float[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
      {
        if (!pah.TryGetFloat(i, out float val, true))
          return null;
        res[i] = val;
      }
      return res;
    }
    #endregion // Float

    #region -- Name --
    public static string GetName(this IPdfArrayHolder pah, int index)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        o = pdfRef.GetValue();
      // Names come back as plain .NET strings, as produced by TryAsName.
      if (o.TryAsName(out string val))
        return val;
      throw new PdfInvalidArrayValueTypeException(index, o, "Name");
    }

    /// <summary>
    /// Unresolvable references give null and false without logging; mismatches log "Name" when
    /// addWarning is true.
    /// </summary>
    public static bool TryGetName(this IPdfArrayHolder pah, int index, out string value, bool addWarning = true)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        if (!pdfRef.TryGetValue(out o))
        {
          value = null;
          return false;
        }
      if (o.TryAsName(out value))
        return true;
      if (addWarning)
      {
        PdfDocument.ParserLog?.AddItem(new LogEntryInvalidArrayValueType(index, o, "Name"));
      }
      return false;
    }

    public static string GetName(this IPdfArrayHolder pah, int index, string defValue)
    {
      if (pah.TryGetName(index, out var result))
        return result;
      return defValue;
    }

    /// <summary>
    /// Same nested-array scheme as TryGetBoolArray, with each nested item read as a name.
    /// </summary>
    public static bool TryGetNameArray(this IPdfArrayHolder pah, int i, out string[] value)
    {
      value = null;
      var v = pah.Value[i];
      if (v is PdfRef pdfRef)
        v = pdfRef.GetValue();
      if (v is IPdfArrayHolder iaHolder)
        value = iaHolder.TryAsNameArray();
      return value != null;
    }

    public static string[] AsNameArray(this IPdfArrayHolder pah)
    {
      string[] res = new string[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
        res[i] = pah.GetName(i);
      return res;
    }

    /// <summary>
    /// A failing element becomes defItemValue, which may be null, so the result can contain nulls.
    /// </summary>
    public static string[] AsNameArray(this IPdfArrayHolder pah, string defItemValue)
    {
      string[] res = new string[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
        res[i] = pah.GetName(i, defItemValue);
      return res;
    }

    public static string[] TryAsNameArray(this IPdfArrayHolder pah)
    {
      string[] res = new string[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
      {
        if (!pah.TryGetName(i, out var val))
          return null;
        res[i] = val;
      }
      return res;
    }
    #endregion // Name

    #region -- String --

    /// <summary>
    /// Returns the PdfString object itself; the overload taking a default returns a .NET string
    /// instead.
    /// </summary>
    public static PdfString GetString(this IPdfArrayHolder pah, int index)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        o = pdfRef.GetValue();
      if (o.TryAsString(out var val))
        return val;
      throw new PdfInvalidArrayValueTypeException(index, o, "String");
    }

    public static bool TryGetString(this IPdfArrayHolder pah, int index, out PdfString value, bool addWarning = true)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        if (!pdfRef.TryGetValue(out o))
        {
          value = null;
          return false;
        }
      if (o.TryAsString(out value))
        return true;
      if (addWarning)
      {
        PdfDocument.ParserLog?.AddItem(new LogEntryInvalidArrayValueType(index, o, "String"));
      }
      return false;
    }

    /// <summary>
    /// Converts with AsString only on success; on failure defValue is returned as given, not
    /// converted.
    /// </summary>
    public static string GetString(this IPdfArrayHolder pah, int index, string defValue)
    {
      if (pah.TryGetString(index, out var result))
        return result.AsString();
      return defValue;
    }

    /// <summary>
    /// value is non-null only when element i is, or references, an array holder whose items all
    /// read as strings.
    /// </summary>
    public static bool TryGetStringArray(this IPdfArrayHolder pah, int i, out PdfString[] value)
    {
      value = null;
      var v = pah.Value[i];
      if (v is PdfRef pdfRef)
        v = pdfRef.GetValue();
      if (v is IPdfArrayHolder iaHolder)
        value = iaHolder.TryAsStringArray();
      return value != null;
    }

    public static PdfString[] TryAsStringArray(this IPdfArrayHolder pah)
    {
      PdfString[] res = new PdfString[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
      {
        if (!pah.TryGetString(i, out var val))
          return null;
        res[i] = val;
      }
      return res;
    }

    /// <summary>
    /// Like TryAsStringArray, but each PdfString is converted with AsString, and null is returned
    /// on the first failure.
    /// </summary>
    public static string[] TryAsStringArray2(this IPdfArrayHolder pah)
    {
      string[] res = new string[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
      {
        if (!pah.TryGetString(i, out var val))
          return null;
        res[i] = val.AsString();
      }
      return res;
    }
    #endregion // String
    #region -- Ref --

    /// <summary>
    /// Does not resolve anything: the element must itself be a PdfRef, otherwise this throws, even
    /// if it is a direct object of a suitable type.
    /// </summary>
    public static PdfRef GetRef(this IPdfArrayHolder pah, int index)
    {
      if (pah.Value[index] is PdfRef ret)
        return ret;

      throw new PdfInvalidArrayValueTypeException(index, pah.Value[index], "Reference");
    }

    /// <summary>
    /// PdfNull.Instance is compared by reference, and a null element returns false without a log
    /// entry. Any other non-reference is logged as "Reference".
    /// </summary>
    public static bool TryGetRef(this IPdfArrayHolder pah, int index, out PdfRef value)
    {
      var o = pah.Value[index];
      if (o == PdfNull.Instance)
      {
        value = null;
        return false;
      }

      value = o as PdfRef;
      if (value == null)
      {
        PdfDocument.ParserLog?.AddItem(new LogEntryInvalidArrayValueType(index, pah.Value[index], "Reference"));
      }
      return value != null;
    }

    /// <summary>
    /// Null elements are skipped, so the result can be shorter than the array. Example: [ref, null,
    /// ref] yields two references. Any other non-reference throws through GetRef.
    /// </summary>
    public static PdfRef[] AsRefArray(this IPdfArrayHolder pah)
    {
      var res = new List<PdfRef>(pah.Value.Count);
      for (int i = 0; i < pah.Value.Count; i++)
      {
        if (pah.Value[i] != PdfNull.Instance)
          res.Add(pah.GetRef(i));
      }
      return res.ToArray();
    }

    /// <summary>
    /// Also skips nulls, but returns null as soon as a non-null element is not a PdfRef.
    /// </summary>
    public static PdfRef[] TryAsRefArray(this IPdfArrayHolder pah)
    {
      var res = new List<PdfRef>(pah.Value.Count);
      for (int i = 0; i < pah.Value.Count; i++)
      {
        if (pah.Value[i] != PdfNull.Instance)
        {
          if (!pah.TryGetRef(i, out var val))
            return null;
          res.Add(val);
        }
      }
      return res.ToArray();
    }

    #endregion // Ref

    #region -- RealValue --

    /// <summary>
    /// No type check: returns the element, or the object its reference resolves to through
    /// GetValue.
    /// </summary>
    public static object GetRealValue(this IPdfArrayHolder pah, int index)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        o = pdfRef.GetValue();
      return o;
    }

    /// <summary>
    /// Fails only when a reference cannot be resolved, and nothing is logged then. Any direct
    /// element, of any type, returns true.
    /// </summary>
    public static bool TryGetRealValue(this IPdfArrayHolder pah, int index, out object value)
    {
      value = pah.Value[index];
      if (value is PdfRef pdfRef)
        if (!pdfRef.TryGetValue(out value))
        {
          value = null;
          return false;
        }
      return true;
    }

    /// <summary>
    /// defValue is used only for an unresolvable reference, never for a value of an unexpected
    /// type.
    /// </summary>
    public static object GetRealValue(this IPdfArrayHolder pah, int index, object defValue)
    {
      if (pah.TryGetRealValue(index, out var result))
        return result;
      return defValue;
    }

    public static object[] AsRealValueArray(this IPdfArrayHolder pah)
    {
      object[] res = new object[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
        res[i] = pah.GetRealValue(i);
      return res;
    }

    /// <summary>
    /// Despite its name, this fills the result with GetRealValue results, not dictionaries. It is
    /// chosen over the IPdfDictHolder overload whenever the argument's static type is not
    /// IPdfDictHolder.
    /// </summary>
    public static object[] AsDictArray(this IPdfArrayHolder pah, object defItemValue)
    {
      object[] res = new object[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
        res[i] = pah.GetRealValue(i, defItemValue);
      return res;
    }

    /// <summary>
    /// Returns null only when some element's reference cannot be resolved; otherwise it holds each
    /// element's resolved value in order.
    /// </summary>
    public static object[] TryAsRealValueArray(this IPdfArrayHolder pah)
    {
      object[] res = new object[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
      {
        if (!pah.TryGetRealValue(i, out var val))
          return null;
        res[i] = val;
      }
      return res;
    }

    #endregion // RealValue

    #region -- Dict --

    public static IPdfDictHolder GetDict(this IPdfArrayHolder pah, int index)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        o = pdfRef.GetValue();
      if (o.TryAsDict(out var val))
        return val;
      // Unlike the other families, the exception and the log entry receive the expected type as a
      // Type rather than as a label string.
      throw new PdfInvalidArrayValueTypeException(index, o, typeof(IPdfDictHolder));
    }

    /// <summary>
    /// Whether an object counts as a dictionary is decided by TryAsDict. An unresolvable reference
    /// returns false and null without logging.
    /// </summary>
    public static bool TryGetDict(this IPdfArrayHolder pah, int index, out IPdfDictHolder value)
    {
      object o = pah.Value[index];
      if (o is PdfRef pdfRef)
        if (!pdfRef.TryGetValue(out o))
        {
          value = null;
          return false;
        }
      if (o.TryAsDict(out value))
        return true;
      PdfDocument.ParserLog?.AddItem(new LogEntryInvalidArrayValueType(index, o, typeof(IPdfDictHolder)));
      return false;
    }

    public static IPdfDictHolder GetDict(this IPdfArrayHolder pah, int index, IPdfDictHolder defValue)
    {
      if (pah.TryGetDict(index, out var result))
        return result;
      return defValue;
    }

    /// <summary>
    /// Throws through GetDict on the first element that is not a dictionary. An empty array gives
    /// an empty result.
    /// </summary>
    public static IPdfDictHolder[] AsDictArray(this IPdfArrayHolder pah)
    {
      IPdfDictHolder[] res = new IPdfDictHolder[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
        res[i] = pah.GetDict(i);
      return res;
    }

    /// <summary>
    /// A failing element becomes defItemValue, and a warning is logged for each such element.
    /// </summary>
    public static IPdfDictHolder[] AsDictArray(this IPdfArrayHolder pah, IPdfDictHolder defItemValue)
    {
      IPdfDictHolder[] res = new IPdfDictHolder[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
        res[i] = pah.GetDict(i, defItemValue);
      return res;
    }

    /// <summary>
    /// All or nothing: returns null on the first element that is not a dictionary, after logging
    /// it.
    /// </summary>
    public static IPdfDictHolder[] TryAsDictArray(this IPdfArrayHolder pah)
    {
      IPdfDictHolder[] res = new IPdfDictHolder[pah.Value.Count];
      for (int i = 0; i < pah.Value.Count; i++)
      {
        if (!pah.TryGetDict(i, out var val))
          return null;
        res[i] = val;
      }
      return res;
    }
    #endregion // Dict
  }
}
