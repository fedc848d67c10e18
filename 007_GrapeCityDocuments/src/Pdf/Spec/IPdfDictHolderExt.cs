using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Spec
{
    /// <summary>
    /// Extension helpers over IPdfDictHolder.Value. Reads resolve a PdfRef once before checking the
    /// type. The overloads that take no default throw when the key is missing or the type is wrong.
    /// The Try and default-value overloads log to PdfDocument.ParserLog when that is set, then
    /// fall back.
    /// </summary>
    static class IPdfDictHolderExt
    {
        #region Copy to propDict



        /// <summary>
        /// dest is created lazily. It stays null when none of the names are present, so callers
        /// must handle a null result. dest.Add can fail on a key that dest already holds.
        /// </summary>
        public static void CopyTo(this IPdfDictHolder pdh, ref PdfDict dest, params string[] propNames)
        {
            foreach (var name in propNames)
            {
                object value;
                if (pdh.Value.TryGetValue(name, out value))
                {
                    if (dest == null)
                        dest = new PdfDict();
                    dest.Add(name, value);
                }
            }
        }

        /// <summary>
        /// Same lazy creation as CopyTo. A null exclusion set copies every entry.
        /// </summary>
        public static void CopyToExcluding(this IPdfDictHolder pdh, ref PdfDict dest, HashSet<string> propsToExclude)
        {
            foreach (var kv in pdh.Value)
            {
                if (propsToExclude != null && propsToExclude.Contains(kv.Key))
                    continue;
                if (dest == null)
                    dest = new PdfDict();
                dest.Add(kv.Key, kv.Value);
            }
        }
        #endregion

        #region Value conversion

        public static bool TryGetRealValue(this IPdfDictHolder pdh, string key, out object value)
        {
            if (!pdh.Value.TryGetValue(key, out value))
            {
                value = null;
                return false;
            }

            // A direct value is returned as stored. A reference yields its target, or false when
            // it cannot be resolved.
            var valueRef = value as PdfRef;
            if (valueRef is null)
                return true;
            else
                return valueRef.TryGetValue(out value);
        }

        [Pure]
        public static TResult GetObject<TResult, TBase, TValue>(this IPdfDictHolder pdh,
            PdfDocument doc, string key, PdfObjParser<TBase, TValue> parser)
            where TResult : class, TBase where TBase : class, IPdfIndirectSerializableObject
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                return null;
            return parser.Parse<TResult>(doc.Parser, value);
        }

        /// <summary>
        /// The object parsed from the key's value as the parser's own type; null when the key is
        /// missing.
        /// </summary>
        [Pure]
        public static TBase GetObject<TBase, TValue>(this IPdfDictHolder pdh, PdfDocument doc, string key, PdfObjParser<TBase, TValue> parser)
            where TBase : class, IPdfIndirectSerializableObject
        {
            return GetObject<TBase, TBase, TValue>(pdh, doc, key, parser);
        }

        [Pure]
        public static TResult GetObject<TResult>(this IPdfDictHolder pdh, PdfDocument doc, string key, PdfObjParser<TResult, object> parser)
            where TResult : class, IPdfIndirectSerializableObject
        {
            return GetObject<TResult, TResult, object>(pdh, doc, key, parser);
        }

        [Pure]
        public static TResult GetObject<TResult>(this IPdfDictHolder pdh, PdfDocument doc, string key, PdfObjParser<TResult, IPdfDictHolder> parser)
            where TResult : class, IPdfIndirectSerializableObject
        {
            return GetObject<TResult, TResult, IPdfDictHolder>(pdh, doc, key, parser);
        }

        public static void GetObject<TResult, TBase, TValue>(this IPdfDictHolder pdh,
            PdfDocument doc, string key, PdfObjParser<TBase, TValue> parser, PdfParser.SetReferenceDelegate setParsedValueMethod)
            where TResult : class, TBase where TBase : class, IPdfIndirectSerializableObject
        {
            // A missing key still calls the callback, with null, so the caller always receives
            // exactly one notification.
            if (!pdh.Value.TryGetValue(key, out var value))
                setParsedValueMethod.Invoke(null);
            else
                parser.Parse<TResult>(doc.Parser, value, setParsedValueMethod);
        }

        public static void ResolveProperties(this IPdfDictHolder pdh, params string[] propNames)
        {
            foreach (var name in propNames)
            {
                object value;
                if (pdh.Value.TryGetValue(name, out value))
                {
                    var valueRef = value as PdfRef;

                    PdfObject refObj;
                    // Only references that resolve are replaced by their target value. Unresolved
                    // references stay in the dictionary.
                    if (valueRef is not null && valueRef.TryGetReferencedObj(out refObj))
                        pdh.Value[name] = refObj.GetValue();
                }
            }
        }

        public static void ResolveAllProperties(this IPdfDictHolder pdh)
        {
            // Changes are collected first and applied after the loop. Writing pdh.Value during the
            // foreach would invalidate the enumerator.
            List<Tuple<string, object>> toUpdate = new List<Tuple<string, object>>();
            foreach (var x in pdh.Value)
            {
                object value;
                if (pdh.Value.TryGetValue(x.Key, out value))
                {
                    var valueRef = value as PdfRef;

                    PdfObject refObj;
                    if (valueRef is not null && valueRef.TryGetReferencedObj(out refObj))
                        toUpdate.Add(new Tuple<string, object>(x.Key, refObj.GetValue()));
                }
            }
            foreach (var item in toUpdate)
                pdh.Value[item.Item1] = item.Item2;
        }

        /// <summary>
        /// Returns property value.
        /// Throws an exception if the property does not exist, or if its value is of the wrong type.
        /// </summary>
        [Pure]
        public static bool GetBool(this IPdfDictHolder pdh, string key)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();
            if (value is bool)
                return (bool)value;
            throw new PdfInvalidDictValueTypeException(key, value, "Bool");
        }

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static bool GetBool(this IPdfDictHolder pdh, string key, bool defValue)
        {
            if (TryGetBool(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static bool? GetBool(this IPdfDictHolder pdh, string key, bool? defValue)
        {
            if (TryGetBool(pdh, key, out var value))
                return value;
            return defValue;
        }

        /// <summary>
        /// Returns property value.
        /// Returns false if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static bool TryGetBool(this IPdfDictHolder pdh, string key, out bool value)
        {
            if (!pdh.Value.TryGetValue(key, out var objVal))
            {
                value = default;
                return false;
            }

            var objValRef = objVal as PdfRef;
            // A reference that cannot be resolved is treated as absent, with no warning.
            if (objValRef != null && !objValRef.TryGetValue(out objVal))
            {
                value = default;
                return false;
            }

            if (objVal is bool)
            {
                value = (bool)objVal;
                return true;
            }

            // The key exists but holds a non-bool value. This is logged, and false is returned
            // just as for a missing key.
            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Bool"));
            value = default;
            return false;
        }

        /// <summary>
        /// A value equal to the default is removed rather than stored. Absent and default are
        /// therefore equivalent for later reads.
        /// </summary>
        public static void SetBool(this IPdfDictHolder pdh, string key, bool value, bool defValue)
        {
            if (value == defValue)
            {
                pdh.Value.Remove(key);
                return;
            }
            pdh.Value[key] = value;
        }

        #region PdfString

        /// <summary>
        /// Returns property value. Throws an exception if the property does not exist, 
        /// or if its value is of the wrong type.
        /// </summary>
        [Pure]
        public static PdfString GetString(this IPdfDictHolder pdh, string key)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();
            if (value is PdfString)
                return (PdfString)value;
            throw new PdfInvalidDictValueTypeException(key, value, "String");
        }

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static string GetString(this IPdfDictHolder pdh, string key, string defValue)
        {
            if (TryGetString(pdh, key, out var value))
                return value.AsString();
            return defValue;
        }

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static PdfString GetPdfString(this IPdfDictHolder pdh, string key, PdfString defValue)
        {
            if (TryGetString(pdh, key, out var value))
                return value;
            return defValue;
        }

        /// <summary>
        /// Returns property value.
        /// Returns false if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static bool TryGetString(this IPdfDictHolder pdh, string key, out PdfString value, bool addWarning = true)
        {
            if (!pdh.Value.TryGetValue(key, out var objVal))
            {
                value = null;
                return false;
            }

            var objValRef = objVal as PdfRef;
            if (objValRef != null && !objValRef.TryGetValue(out objVal))
            {
                value = null;
                return false;
            }

            // TryAsString decides which object kinds count as a string. The check is not limited
            // to a PdfString instance.
            if (objVal.TryAsString(out value))
                return true;

            if (addWarning)
                PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "String"));

            value = null;
            return false;
        }

        /// <summary>
        /// Both null and "" remove the key, so an empty text is never written.
        /// </summary>
        public static void SetStringNotEmpty(this IPdfDictHolder pdh, string key, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                pdh.Value.Remove(key);
                return;
            }
            pdh.Value[key] = new PdfString(value);
        }

        #endregion

        #region PdfString or name

        /// <summary>
        /// Returns property value (PDF String or PDF name). Throws an exception if the property does not exist, 
        /// or if its value is of the wrong type.
        /// </summary>
        [Pure]
        public static string GetStringOrName(this IPdfDictHolder pdh, string key)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();
            // A PDF string is decoded with AsString. A PDF name is held as a plain .NET string and
            // is returned unchanged.
            if (value is PdfString valueString)
                return valueString.AsString();
            if (value is string valueStr)
                return valueStr;
            throw new PdfInvalidDictValueTypeException(key, value, "String");
        }

        /// <summary>
        /// Returns property value (PDF String or PDF name).
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static string GetStringOrName(this IPdfDictHolder pdh, string key, string defValue)
        {
            if (TryGetStringOrName(pdh, key, out var value))
                return value;
            return defValue;
        }

        /// <summary>
        /// Returns property value (PDF String or PDF name).
        /// Returns false if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static bool TryGetStringOrName(this IPdfDictHolder pdh, string key, out string value, bool addWarning = true)
        {
            if (!pdh.Value.TryGetValue(key, out var objVal))
            {
                value = null;
                return false;
            }

            var objValRef = objVal as PdfRef;
            if (objValRef != null && !objValRef.TryGetValue(out objVal))
            {
                value = null;
                return false;
            }

            if (objVal is PdfString sval)
            {
                value = sval.AsString();
                return true;
            }

            if (objVal is string sval2)
            {
                value = sval2;
                return true;
            }

            if (addWarning)
                PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "String"));

            value = null;
            return false;
        }

        #endregion

        #region Lang

        /// <summary>
        /// Returns property value. Throws an exception if the property does not exist, 
        /// or if its value is of the wrong type.
        /// </summary>
        [Pure]
        public static PdfLang GetLang(this IPdfDictHolder pdh, string key)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();
            if (value is PdfString strVal)
                return new PdfLang(strVal.AsString());
            throw new PdfInvalidDictValueTypeException(key, value, nameof(PdfLang));
        }

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static PdfLang GetLang(this IPdfDictHolder pdh, string key, PdfLang defValue)
        {
            // Only a PDF string is accepted. A name, or a value of the wrong type, falls back to
            // defValue, with the warning coming from TryGetString.
            if (TryGetString(pdh, key, out var value))
                return new PdfLang(value.AsString());
            return defValue;
        }

        #endregion

        #endregion

        #region int

        /// <summary>
        /// Returns property value. Throws an exception if the property does not exist, 
        /// or if its value is of the wrong type.
        /// </summary>
        [Pure]
        public static int GetInt(this IPdfDictHolder pdh, string key)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();
            // TryAsInt decides which numeric objects convert. A string or a name is rejected and
            // raises the exception below.
            if (value.TryAsInt(out int intVal))
                return intVal;
            throw new PdfInvalidDictValueTypeException(key, value, "Int");
        }

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static int GetInt(this IPdfDictHolder pdh, string key, int defValue)
        {
            if (TryGetInt(pdh, key, out var value))
                return value;
            return defValue;
        }

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static int? GetInt(this IPdfDictHolder pdh, string key, int? defValue)
        {
            if (TryGetInt(pdh, key, out var value))
                return value;
            return defValue;
        }

        /// <summary>
        /// Returns property value.
        /// Returns false if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static bool TryGetInt(this IPdfDictHolder pdh, string key, out int value)
        {
            if (!pdh.Value.TryGetValue(key, out var objVal))
            {
                value = default;
                return false;
            }

            var objValRef = objVal as PdfRef;
            if (objValRef != null && !objValRef.TryGetValue(out objVal))
            {
                value = default;
                return false;
            }

            if (objVal.TryAsInt(out value))
                return true;

            // value has already been set by TryAsInt, so the out parameter needs no reset here.
            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Int"));
            return false;
        }

        public static void SetInt(this IPdfDictHolder pdh, string key, int value, int defValue)
        {
            if (value == defValue)
            {
                pdh.Value.Remove(key);
                return;
            }
            pdh.Value[key] = value;
        }
        #endregion

        #region float

        /// <summary>
        /// Returns property value. Throws an exception if the property does not exist, 
        /// or if its value is of the wrong type.
        /// </summary>
        [Pure]
        public static float GetFloat(this IPdfDictHolder pdh, string key)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();
            if (value.TryAsFloat(out float floatVal))
                return floatVal;
            throw new PdfInvalidDictValueTypeException(key, value, "Float");
        }

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static float GetFloat(this IPdfDictHolder pdh, string key, float defValue)
        {
            if (TryGetFloat(pdh, key, out var value))
                return value;
            return defValue;
        }

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static float? GetFloat(this IPdfDictHolder pdh, string key, float? defValue)
        {
            if (TryGetFloat(pdh, key, out var value))
                return value;
            return defValue;
        }

        /// <summary>
        /// Returns property value.
        /// Returns false if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static bool TryGetFloat(this IPdfDictHolder pdh, string key, out float value)
        {
            if (!pdh.Value.TryGetValue(key, out var objVal))
            {
                value = default;
                return false;
            }

            var objValRef = objVal as PdfRef;
            if (objValRef != null && !objValRef.TryGetValue(out objVal))
            {
                value = default;
                return false;
            }

            if (objVal.TryAsFloat(out value))
            {
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Float"));
            return false;
        }

        public static void SetFloat(this IPdfDictHolder pdh, string key, float value, float defValue)
        {
            // This is exact float equality. A value that differs from the default only by rounding
            // is still written.
            if (value == defValue)
            {
                pdh.Value.Remove(key);
                return;
            }
            pdh.Value[key] = value;
        }
        #endregion

        #region string, names and strings as enums

        #region Name

        /// <summary>
        /// Returns property value. Throws an exception if the property does not exist, 
        /// or if its value is of the wrong type.
        /// </summary>
        [Pure]
        public static string GetName(this IPdfDictHolder pdh, string key)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();
            if (value is string)
                return (string)value;
            throw new PdfInvalidDictValueTypeException(key, value, "Name");
        }

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static string GetName(this IPdfDictHolder pdh, string key, string defValue)
        {
            if (TryGetName(pdh, key, out var value))
                return value;
            return defValue;
        }

        /// <summary>
        /// Returns property value.
        /// Returns false if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static bool TryGetName(this IPdfDictHolder pdh, string key, out string value, bool mandatory = true)
        {
            if (!pdh.Value.TryGetValue(key, out var objVal))
            {
                value = null;
                return false;
            }

            var objValRef = objVal as PdfRef;
            if (objValRef != null && !objValRef.TryGetValue(out objVal))
            {
                value = null;
                return false;
            }

            // Names are held as plain .NET strings. A PdfString does not count as a name here.
            value = objVal as string;
            if (value != null)
                return true;
            if (mandatory)
                PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Name"));
            value = null;
            return false;
        }

        /// <summary>
        /// Returns property value.
        /// Returns false if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static bool TryGetNameOrString(this IPdfDictHolder pdh, string key, out string value)
        {
            if (!pdh.Value.TryGetValue(key, out var objVal))
            {
                value = null;
                return false;
            }

            var objValRef = objVal as PdfRef;
            if (objValRef != null && !objValRef.TryGetValue(out objVal))
            {
                value = null;
                return false;
            }

            // A name is tried first, then a PDF string, which is decoded with AsString.
            value = objVal as string;
            if (value != null)
                return true;

            if (objVal is PdfString)
            {
                value = ((PdfString)objVal).AsString();
                return true;
            }

            PdfDocument.ParserLog?.AddItem(
                new LogEntryInvalidDictValue(key, objVal, "Value can not be interpretted as PDF name or PDF string."));
            value = null;
            return false;
        }
        #endregion

        #region Enums

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        /// <summary>
        /// Returns property value, or null if the property does not exist.
        /// </summary>
        public static T? GetEnum<T>(this IPdfDictHolder pdh, string key) where T : struct
        {
            return GetEnum<T>(pdh, key, (T?)null);
        }

        [Pure]
        public static T GetEnum<T>(this IPdfDictHolder pdh, string key, T defValue) where T : struct
        {
            if (TryGetEnum<T>(pdh, key, out var value))
                return value;
            return defValue;
        }

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static T? GetEnum<T>(this IPdfDictHolder pdh, string key, T? defValue) where T : struct
        {
            if (TryGetEnum<T>(pdh, key, out var value))
                return value;
            return defValue;
        }

        /// <summary>
        /// Returns property value.
        /// Returns false if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// The property value should be a PDF Name (not a string).
        /// </summary>
        [Pure]
        public static bool TryGetEnum<T>(this IPdfDictHolder pdh, string key, out T value) where T : struct
        {
            // A missing key or a non-name yields false, and TryGetName has already logged a
            // warning for the non-name. Enum.TryParse is case-sensitive and also accepts numeric
            // text, so a name such as "5" parses to a value that may not be a defined member.
            if (!TryGetName(pdh, key, out var name))
            {
                value = default;
                return false;
            }
            if (Enum.TryParse(name, out value))
                return true;
            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, name, typeof(T).Name));
            value = default;
            return false;
        }

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// </summary>
        [Pure]
        public static T GetEnum<T>(this IPdfDictHolder pdh, string key, EnumMap<T> map, T defValue) where T : struct
        {
            // The value is resolved but not type-checked. EnumMap.FromObj decides how any stored
            // object maps to T.
            if (!TryGetRealValue(pdh, key, out var objVal))
                return defValue;
            return map.FromObj(objVal);
        }

        public static void SetEnum<T>(this IPdfDictHolder pdh, string key, T value, EnumMap<T> map, T defValue) where T : struct
        {
            // When value equals the default the key is removed. Otherwise the value is stored in
            // the form EnumMap.ToObj gives.
            if (value.Equals(defValue))
            {
                pdh.Value.Remove(key);
                return;
            }
            pdh.Value[key] = map.ToObj(value);
        }

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static PdfEnum<TEnum> GetPdfEnum<TEnum>(this IPdfDictHolder pdh, string key, TEnum defValue) where TEnum : struct
        {
            if (TryGetPdfEnum<TEnum>(pdh, key, out var value))
                return value;
            return new PdfEnum<TEnum>(defValue);
        }

        /// <summary>
        /// Returns property value.
        /// <paramref name="defValue"/> is returned if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// </summary>
        [Pure]
        public static PdfEnum<TEnum>? GetPdfEnum<TEnum>(this IPdfDictHolder pdh, string key, TEnum? defValue) where TEnum : struct
        {
            if (TryGetPdfEnum<TEnum>(pdh, key, out var value))
                return value;
            // The result is null only when both the dictionary value and defValue are missing.
            if (defValue == null)
                return null;
            return new PdfEnum<TEnum>((TEnum)defValue);
        }

        /// <summary>
        /// Returns property value.
        /// Returns false if the property does not exists.
        /// Adds a warning, if the property exists, but its value is of the wrong type.
        /// The property value should be a PDF Name (not a string).
        /// </summary>
        [Pure]
        public static PdfEnum<TEnum>? GetPdfEnum<TEnum>(this IPdfDictHolder pdh, string key) where TEnum : struct
        {
            return TryGetPdfEnum<TEnum>(pdh, key, out var value) ? value : (PdfEnum<TEnum>?)null;
        }

        [Pure]
        public static bool TryGetPdfEnum<TEnum>(this IPdfDictHolder pdh, string key, out PdfEnum<TEnum> value) where TEnum : struct
        {
            if (!TryGetName(pdh, key, out var name))
            {
                value = default;
                return false;
            }
            TEnum t;
            // A successful parse is wrapped in PdfEnum. A failed parse is logged under the PdfEnum
            // type name, not the bare enum name.
            if (Enum.TryParse(name, out t))
            {
                value = new PdfEnum<TEnum>(t);
                return true;
            }
            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, name, typeof(PdfEnum<TEnum>).Name));
            value = default;
            return false;
        }
        #endregion
        #endregion

        #region Get dict

        public static bool TryGetDict(this IPdfDictHolder pdh, string key, out IPdfDictHolder value)
        {
            if (!pdh.Value.TryGetValue(key, out var objVal))
            {
                value = null;
                return false;
            }

            var objValRef = objVal as PdfRef;
            if (objValRef != null && !objValRef.TryGetValue(out objVal))
            {
                value = null;
                return false;
            }

            // Only a value already held as IPdfDictHolder is accepted, which includes a resolved
            // reference target.
            value = objVal as IPdfDictHolder;
            if (value != null)
                return true;

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, typeof(IPdfDictHolder)));
            value = null;
            return false;
        }
        #endregion

        #region array 

        #region array

        [Pure]
        public static IPdfArrayHolder GetArray(this IPdfDictHolder pdh, string key)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();
            if (value is IPdfArrayHolder)
                return (IPdfArrayHolder)value;
            throw new PdfInvalidDictValueTypeException(key, value, nameof(Array));
        }

        [Pure]
        public static IPdfArrayHolder GetArray(this IPdfDictHolder pdh, string key, IPdfArrayHolder defValue)
        {
            if (TryGetArray(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static bool TryGetArray(this IPdfDictHolder pdh, string key, out IPdfArrayHolder value)
        {
            // A PdfNull entry counts as absent, so no wrong-type warning is logged for it.
            if (!pdh.Value.TryGetValue(key, out var objVal) || objVal == PdfNull.Instance)
            {
                value = null;
                return false;
            }

            var objValRef = objVal as PdfRef;
            // The && binds tighter than ||. As a result, a PdfNull value is rejected whether it
            // was stored directly or reached through the reference.
            if (objValRef != null && !objValRef.TryGetValue(out objVal) || objVal == PdfNull.Instance)
            {
                value = null;
                return false;
            }

            value = objVal as IPdfArrayHolder;
            if (value != null)
                return true;

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, nameof(Array)));
            value = null;
            return false;
        }
        #endregion

        #region int array

        [Pure]
        public static int[] GetIntArray(this IPdfDictHolder pdh, string key, bool singleToArray = false)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();
            if (value is IPdfArrayHolder)
                return ((IPdfArrayHolder)value).AsIntArray();

            int x;
            // A lone number is wrapped only when singleToArray is set. Otherwise it raises the
            // exception.
            if (singleToArray && value.TryAsInt(out x))
                return new int[] { x };

            throw new PdfInvalidDictValueTypeException(key, value, "Array of Int");
        }

        [Pure]
        public static bool TryGetIntArray(this IPdfDictHolder pdh, string key, out int[] value, bool singleToArray = false)
        {
            value = null;
            if (!pdh.Value.TryGetValue(key, out var objVal))
                return false;

            // Unlike the single-value Try methods, the array Try methods resolve with GetValue
            // rather than TryGetValue. How an unresolved reference behaves therefore depends on
            // GetValue.
            var objValRef = objVal as PdfRef;
            if (objValRef != null)
                objVal = objValRef.GetValue();

            if (objVal is IPdfArrayHolder)
            {
                // A null result means at least one element could not be converted. The array is
                // then logged as a whole and nothing partial is returned.
                value = ((IPdfArrayHolder)objVal).TryAsIntArray();
                if (value == null)
                    PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of Int"));
                return value != null;
            }

            int x;
            if (singleToArray && objVal.TryAsInt(out x))
            {
                value = new int[] { x };
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of Int"));
            return false;
        }
        #endregion

        #region float array

        /// <summary>
        /// Gets an array of floats.
        /// If the value is a single number and singleToArray is true, then the single number is returned in a single-element array.
        /// </summary>
        [Pure]
        public static float[] GetFloatArray(this IPdfDictHolder pdh, string key, bool singleToArray = false)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();

            if (value is IPdfArrayHolder)
                return ((IPdfArrayHolder)value).AsFloatArray();
            float x;
            if (singleToArray && value.TryAsFloat(out x))
                return new float[] { x };

            throw new PdfInvalidDictValueTypeException(key, value, "Array of Float");
        }

        /// <summary>
        /// Gets an array of floats.
        /// If the value is a single number and singleToArray is true, then the single number is returned in a single-element array.
        /// </summary>
        [Pure]
        public static bool TryGetFloatArray(this IPdfDictHolder pdh, string key, out float[] value, bool singleToArray = false)
        {
            value = null;
            if (!pdh.Value.TryGetValue(key, out var objVal))
                return false;

            var objValRef = objVal as PdfRef;
            if (objValRef != null)
                objVal = objValRef.GetValue();

            if (objVal is IPdfArrayHolder)
            {
                value = ((IPdfArrayHolder)objVal).TryAsFloatArray();
                if (value == null)
                    PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of Float"));
                return value != null;
            }

            float x;
            if (singleToArray && objVal.TryAsFloat(out x))
            {
                value = new float[] { x };
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of Float"));
            return false;
        }
        #endregion

        #region bool array

        /// <summary>
        /// Gets an array of booleans.
        /// If the value is a single boolean and singleToArray is true, then it is returned in a single-element array.
        /// </summary>
        [Pure]
        public static bool[] GetBoolArray(this IPdfDictHolder pdh, string key, bool singleToArray = false)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();

            if (value is IPdfArrayHolder)
                return ((IPdfArrayHolder)value).AsBoolArray();
            // Only a real bool is wrapped. Numbers are not converted to bool.
            if (singleToArray && value is bool)
                return new bool[] { (bool)value };

            throw new PdfInvalidDictValueTypeException(key, value, "Array of Bool");
        }

        /// <summary>
        /// Gets an array of booleans.
        /// If the value is a single boolean and singleToArray is true, then it is returned in a single-element array.
        /// </summary>
        [Pure]
        public static bool TryGetBoolArray(this IPdfDictHolder pdh, string key, out bool[] value, bool singleToArray = false)
        {
            value = null;
            if (!pdh.Value.TryGetValue(key, out var objVal))
                return false;

            var objValRef = objVal as PdfRef;
            if (objValRef != null)
                objVal = objValRef.GetValue();

            if (objVal is IPdfArrayHolder)
            {
                value = ((IPdfArrayHolder)objVal).TryAsBoolArray();
                if (value == null)
                    PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of Bool"));
                return value != null;
            }
            if (singleToArray && objVal is bool)
            {
                value = new bool[] { (bool)objVal };
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of Bool"));
            return false;
        }
        #endregion

        #region PdfString/string arrays

        [Pure]
        public static bool TryGetStringArray(this IPdfDictHolder pdh, string key, out PdfString[] value, bool singleToArray = false)
        {
            value = null;
            if (!pdh.Value.TryGetValue(key, out var objVal))
                return false;

            var objValRef = objVal as PdfRef;
            if (objValRef != null)
                objVal = objValRef.GetValue();

            if (objVal is IPdfArrayHolder)
            {
                value = ((IPdfArrayHolder)objVal).TryAsStringArray();
                if (value == null)
                    PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of String"));
                return value != null;
            }

            PdfString str;
            // A single string value is wrapped as is when singleToArray is set.
            if (singleToArray && objVal.TryAsString(out str))
            {
                value = new PdfString[] { str };
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of String"));
            return false;
        }

        [Pure]
        public static bool TryGetStringArray(this IPdfDictHolder pdh, string key, out string[] value, bool singleToArray = false)
        {
            value = null;
            if (!pdh.Value.TryGetValue(key, out var objVal))
                return false;

            var objValRef = objVal as PdfRef;
            if (objValRef != null)
                objVal = objValRef.GetValue();

            if (objVal is IPdfArrayHolder)
            {
                value = ((IPdfArrayHolder)objVal).TryAsStringArray2();
                if (value == null)
                    PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of String"));
                return value != null;
            }

            PdfString str;
            // This is the same as the PdfString overload, except that each element comes back
            // decoded to a .NET string.
            if (singleToArray && objVal.TryAsString(out str))
            {
                value = new string[] { str.AsString() };
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of String"));
            return false;
        }
        #endregion

        #region name array

        /// <summary>
        /// Gets an array of Names.
        /// If the value is a single Name and singleToArray is true, then the Name is returned in a single-element array.
        /// </summary>
        [Pure]
        public static string[] GetNameArray(this IPdfDictHolder pdh, string key, bool singleToArray = false)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();

            if (value is IPdfArrayHolder)
                return ((IPdfArrayHolder)value).AsNameArray();

            string name;
            // TryAsName decides what counts as a single name.
            if (singleToArray && value.TryAsName(out name))
                return new string[] { name };

            throw new PdfInvalidDictValueTypeException(key, value, "Array of Name");
        }

        /// <summary>
        /// Gets an array of Names.
        /// If the value is a single Name and singleToArray is true, then the Name is returned in a single-element array.
        /// </summary>
        [Pure]
        public static bool TryGetNameArray(this IPdfDictHolder pdh, string key, out string[] value, bool singleToArray = false)
        {
            value = null;
            if (!pdh.Value.TryGetValue(key, out var objVal))
                return false;

            var objValRef = objVal as PdfRef;
            if (objValRef != null)
                objVal = objValRef.GetValue();

            if (objVal is IPdfArrayHolder)
            {
                value = ((IPdfArrayHolder)objVal).TryAsNameArray();
                if (value == null)
                    PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of Name"));
                return value != null;
            }
            string name;
            if (singleToArray && objVal.TryAsName(out name))
            {
                // This adds objVal cast to string, not the name that TryAsName produced. The two
                // differ whenever TryAsName accepts something that is not a plain string.
                value = new string[] { (string)objVal };
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of Name"));
            return false;
        }
        #endregion

        #region object array

        [Pure]
        public static object[] GetRealValueArray(this IPdfDictHolder pdh, string key, bool singleToArray = false)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();

            if (value is IPdfArrayHolder)
                return ((IPdfArrayHolder)value).AsRealValueArray();

            // With singleToArray, any non-array value, whatever its type, becomes a one-element
            // array.
            if (singleToArray)
                return new object[] { value };

            throw new PdfInvalidDictValueTypeException(key, value, "Array of Dict");
        }

        [Pure]
        public static bool TryGetRealValueArray(this IPdfDictHolder pdh, string key, out object[] value, bool singleToArray = false)
        {
            value = null;
            if (!pdh.Value.TryGetValue(key, out var objVal))
                return false;

            var objValRef = objVal as PdfRef;
            if (objValRef != null)
                objVal = objValRef.GetValue();

            if (objVal is IPdfArrayHolder)
            {
                value = ((IPdfArrayHolder)objVal).TryAsRealValueArray();
                if (value == null)
                    PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, nameof(Array) + " of " + nameof(Object)));
                return value != null;
            }

            if (singleToArray)
            {
                value = new object[] { objVal };
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, nameof(Array) + " of " + nameof(Object)));
            return false;
        }
        #endregion

        #region dict array

        [Pure]
        public static IPdfDictHolder[] GetDictArray(this IPdfDictHolder pdh, string key, bool singleToArray = false)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            var valueRef = value as PdfRef;
            if (valueRef is not null)
                value = valueRef.GetValue();

            // Here the array holder's Value is cast back to IPdfArrayHolder before AsDictArray is
            // called. TryGetDictArray instead calls TryAsDictArray on Value directly.
            if (value is IPdfArrayHolder)
                return ((IPdfArrayHolder)((IPdfArrayHolder)value).Value).AsDictArray();

            IPdfDictHolder dict;
            if (singleToArray && value.TryAsDict(out dict))
                return new IPdfDictHolder[] { dict };

            throw new PdfInvalidDictValueTypeException(key, value, "Array of Dict");
        }

        [Pure]
        public static bool TryGetDictArray(this IPdfDictHolder pdh, string key, out IPdfDictHolder[] value, bool singleToArray = false)
        {
            value = null;
            if (!pdh.Value.TryGetValue(key, out var objVal))
                return false;

            var objValRef = objVal as PdfRef;
            if (objValRef != null)
                objVal = objValRef.GetValue();

            if (objVal is IPdfArrayHolder)
            {
                value = ((IPdfArrayHolder)objVal).Value.TryAsDictArray();
                if (value == null)
                    PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of Dict"));
                return value != null;
            }

            IPdfDictHolder dict;
            if (singleToArray && objVal.TryAsDict(out dict))
            {
                value = new IPdfDictHolder[] { dict };
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of Dict"));
            return false;
        }
        #endregion

        #region ref array

        /// <summary>
        /// Gets an array of references.
        /// If the value is a single reference and singleToArray is true, then the reference is returned in a single-element array.
        /// </summary>
        [Pure]
        public static PdfRef[] GetRefArray(this IPdfDictHolder pdh, string key, bool singleToArray = false)
        {
            if (!pdh.Value.TryGetValue(key, out var value))
                throw new PdfNoDictValueException(key);
            // References are not resolved here. A reference is returned as is, in a one-element
            // array, only when singleToArray is set. Without that flag it falls through to the
            // throw, even if it points to an array.
            var valueRef = value as PdfRef;
            if (valueRef != null)
            {
                if (singleToArray)
                    return new PdfRef[] { valueRef };
            }
            else if (value is IPdfArrayHolder)
                return (value as IPdfArrayHolder).AsRefArray();

            throw new PdfInvalidDictValueTypeException(key, value, "Array of Reference");
        }

        /// <summary>
        /// Gets an array of references.
        /// If the value is a single reference and singleToArray is true, then the reference is returned in a single-element array.
        /// </summary>
        [Pure]
        public static bool TryGetRefArray(this IPdfDictHolder pdh, string key, out PdfRef[] value, bool singleToArray = false)
        {
            value = null;
            if (!pdh.Value.TryGetValue(key, out var objVal))
                return false;

            // A reference to an array object yields that array's references. If that fails and
            // singleToArray is set, the reference itself becomes the single element. Otherwise
            // execution falls to the warning at the end.
            var objValRef = objVal as PdfRef;
            if (objValRef != null)
            {
                PdfObject refValue;
                // A reference that cannot be resolved is not a failure here by itself. It can
                // still be returned as a single element below.
                if (objValRef.TryGetReferencedObj(out refValue))
                {
                    var refArr = refValue as PdfArrayObject;
                    if (refArr != null)
                    {
                        value = refArr.Value.TryAsRefArray();
                        if (value != null)
                            return true;
                    }
                }

                if (singleToArray)
                {
                    value = new PdfRef[] { objValRef };
                    return true;
                }
            }
            else if (objVal is IPdfArrayHolder)
            {
                value = (objVal as IPdfArrayHolder).TryAsRefArray();
                if (value == null)
                    PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of Reference"));
                return value != null;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Array of Reference"));
            return false;
        }
        #endregion
        #endregion

        #region PdfDateTime

        [Pure]
        public static PdfDateTime? GetDateTime(this IPdfDictHolder pdh, string key, PdfDateTime? defValue)
        {
            if (TryGetDateTime(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static bool TryGetDateTime(this IPdfDictHolder pdh, string key, out PdfDateTime value)
        {
            PdfString str;
            if (!TryGetString(pdh, key, out str))
            {
                value = default;
                return false;
            }

            // Any string value is accepted. Whether the date text is valid is left to the
            // PdfDateTime constructor.
            value = new PdfDateTime(str.AsString());
            return true;
        }
        #endregion

        #region Colors, rects, matrix etc

        [Pure]
        public static Color GetDeviceRGBColor(this IPdfDictHolder pdh, string key, Color defValue)
        {
            if (TryGetDeviceRGBColor(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static bool TryGetDeviceRGBColor(this IPdfDictHolder pdh, string key, out Color value)
        {
            float[] cv;
            if (!TryGetFloatArray(pdh, key, out cv))
            {
                value = default;
                return false;
            }
            // Only exactly three components are accepted. No clamping happens here, unlike
            // TryGetColor, and a bare number is not accepted because singleToArray is left false.
            if (cv.Length == 3)
            {
                value = PdfUtil.GetDeviceRGBColor(cv[0], cv[1], cv[2]);
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, cv, "DeviceRGB color"));
            value = default;
            return false;
        }
        [Pure]
        public static Color GetColor(this IPdfDictHolder pdh, string key, Color defValue)
        {
            if (TryGetColor(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static Color? GetColor(this IPdfDictHolder pdh, string key, Color? defValue)
        {
            if (TryGetColor(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static bool TryGetColor(this IPdfDictHolder pdh, string key, out Color value)
        {
            float[] cv;
            // singleToArray is true, so a bare number is read as a one-component gray colour, the
            // same as a one-element array.
            if (!TryGetFloatArray(pdh, key, out cv, true))
            {
                value = Color.Empty;
                return false;
            }
            // An empty array has no colour space to map to. It returns false without logging a
            // warning.
            if (cv.Length == 0)
            {
                value = Color.Empty;
                return false;
            }

            // Each component is clamped to 0..1, and a single warning is logged if any was
            // clamped. For example, [1.2, 0.5, -0.1] becomes [1, 0.5, 0]. The clamping happens
            // before the length check, so a 2-component array gets both the range warning and the
            // length warning.
            bool wrongRange = false;
            for (int c = 0; c < cv.Length; c++)
            {
                if (cv[c] < 0)
                {
                    cv[c] = 0;
                    wrongRange = true;
                }
                else if (cv[c] > 1)
                {
                    cv[c] = 1;
                    wrongRange = true;
                }
            }
            if (wrongRange)
                PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, cv, "Color"));

            // The component count picks the device colour space: 1 is gray, 3 is RGB and 4 is
            // CMYK. Any other count fails and yields Color.Empty.
            if (cv.Length == 1)
            {
                value = PdfUtil.GetDeviceGrayColor(cv[0]);
                return true;
            }
            if (cv.Length == 3)
            {
                value = PdfUtil.GetDeviceRGBColor(cv[0], cv[1], cv[2]);
                return true;
            }
            if (cv.Length == 4)
            {
                value = PdfUtil.GetDeviceCMYKColor(cv[0], cv[1], cv[2], cv[3]);
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, cv, "Color"));
            value = Color.Empty;
            return false;
        }

        [Pure]
        /// <summary>
        /// Returns property value, or null if the property does not exist.
        /// </summary>
        public static RectangleF? GetRect(this IPdfDictHolder pdh, string key)
        {
            return GetRect(pdh, key, (RectangleF?)null);
        }

        [Pure]
        public static RectangleF GetRect(this IPdfDictHolder pdh, string key, RectangleF defValue)
        {
            if (TryGetRect(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static bool TryGetRect(this IPdfDictHolder pdh, string key, out RectangleF value)
        {
            float[] v;
            if (!TryGetFloatArray(pdh, key, out v))
            {
                value = default;
                return false;
            }
            // The array is read as [x1 y1 x2 y2] with corners in either order. Each axis is
            // normalised so that the width and height come out non-negative. For example, [100 50
            // 10 20] gives left 10, top 20, right 100, bottom 50.
            if (v.Length == 4)
            {
                float left = v[0];
                float right = v[2];
                if (left > right)
                    GrapeCity.Documents.Common.Util.Swap(ref left, ref right);

                float top = v[1];
                float bottom = v[3];
                if (top > bottom)
                    GrapeCity.Documents.Common.Util.Swap(ref top, ref bottom);
                value = RectangleF.FromLTRB(left, top, right, bottom);
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, v, typeof(RectangleF)));
            value = default;
            return false;
        }

        [Pure]
        public static RectangleF? GetRect(this IPdfDictHolder pdh, string key, RectangleF? defValue)
        {
            if (TryGetRect(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static Offsets GetOffsets(this IPdfDictHolder pdh, string key, Offsets defValue)
        {
            if (TryGetOffsets(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static bool TryGetOffsets(this IPdfDictHolder pdh, string key, out Offsets value)
        {
            float[] v;
            if (!TryGetFloatArray(pdh, key, out v))
            {
                value = default;
                return false;
            }
            // The four values are taken in order as Left, Top, Right, Bottom, with no reordering
            // and no checks on sign.
            if (v.Length == 4)
            {
                value = default;
                value.Left = v[0];
                value.Top = v[1];
                value.Right = v[2];
                value.Bottom = v[3];
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, v, typeof(Offsets)));
            value = default;
            return false;
        }

        [Pure]
        public static Offsets? GetOffsets(this IPdfDictHolder pdh, string key, Offsets? defValue)
        {
            if (TryGetOffsets(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        /// <summary>
        /// Returns property value, or null if the property does not exist.
        /// </summary>
        public static Matrix3x2? GetMatrix(this IPdfDictHolder pdh, string key)
        {
            return GetMatrix(pdh, key, (Matrix3x2?)null);
        }

        [Pure]
        public static Matrix3x2 GetMatrix(this IPdfDictHolder pdh, string key, Matrix3x2 defValue)
        {
            if (TryGetMatrix(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static bool TryGetMatrix(this IPdfDictHolder pdh, string key, out Matrix3x2 value)
        {
            float[] v;
            if (!TryGetFloatArray(pdh, key, out v))
            {
                value = default;
                return false;
            }
            // The six numbers map in order onto M11, M12, M21, M22, M31 and M32.
            if (v.Length == 6)
            {
                value = new Matrix3x2(v[0], v[1], v[2], v[3], v[4], v[5]);
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, v, typeof(Matrix3x2)));
            value = default;
            return false;
        }

        [Pure]
        public static Matrix3x2? GetMatrix(this IPdfDictHolder pdh, string key, Matrix3x2? defValue)
        {
            if (TryGetMatrix(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static ColorPoint GetColorPoint(this IPdfDictHolder pdh, string key, ColorPoint defValue)
        {
            if (TryGetColorPoint(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static bool TryGetColorPoint(this IPdfDictHolder pdh, string key, out ColorPoint value)
        {
            float[] v;
            if (!TryGetFloatArray(pdh, key, out v))
            {
                value = default;
                return false;
            }
            if (v.Length == 3)
            {
                value = new ColorPoint(v[0], v[1], v[2]);
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, v, typeof(ColorPoint)));
            value = default;
            return false;
        }

        [Pure]
        public static ColorPoint? GetColorPoint(this IPdfDictHolder pdh, string key, ColorPoint? defValue)
        {
            if (TryGetColorPoint(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static ColorMatrix GetColorMatrix(this IPdfDictHolder pdh, string key, ColorMatrix defValue)
        {
            if (TryGetColorMatrix(pdh, key, out var value))
                return value;
            return defValue;
        }

        [Pure]
        public static bool TryGetColorMatrix(this IPdfDictHolder pdh, string key, out ColorMatrix value)
        {
            float[] v;
            if (!TryGetFloatArray(pdh, key, out v))
            {
                value = default;
                return false;
            }
            if (v.Length == 9)
            {
                value = new ColorMatrix(v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8]);
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, v, typeof(ColorMatrix)));
            value = default;
            return false;
        }

        [Pure]
        public static ColorMatrix? GetColorMatrix(this IPdfDictHolder pdh, string key, ColorMatrix? defValue)
        {
            if (TryGetColorMatrix(pdh, key, out var value))
                return value;
            return defValue;
        }


        #endregion

        #region Ref values

        public static bool TryGetPdfValueObject(this IPdfDictHolder pdh, string key, [MaybeNullWhen(false)] out PdfObject value)
        {
            if (!pdh.Value.TryGetValue(key, out var objVal))
            {
                value = null;
                return false;
            }

            // A direct value fails with a warning. Only an indirect object can give a PdfObject
            // here.
            var objValRef = objVal as PdfRef;
            if (objValRef == null)
            {
                PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Reference"));
                value = null;
                return false;
            }

            return objValRef.TryGetReferencedObj(out value);
        }

        [System.Diagnostics.Contracts.Pure]
        public static bool TryGetPdfStreamObject(this IPdfDictHolder pdh, string key, [MaybeNullWhen(false)] out PdfStreamObject value)
        {
            if (!pdh.TryGetPdfValueObject(key, out var refObj))
            {
                value = null;
                return false;
            }

            // The referenced object exists but is not a stream, so it is logged and value stays
            // null.
            value = refObj as PdfStreamObject;
            if (value != null)
                return true;

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, refObj, typeof(PdfStreamObject)));
            return false;
        }

        [System.Diagnostics.Contracts.Pure]
        public static bool TryGetRef(this IPdfDictHolder pdh, string key, [MaybeNullWhen(false)] out PdfRef value)
        {
            if (!pdh.Value.TryGetValue(key, out var objVal))
            {
                value = null;
                return false;
            }

            // This returns the raw reference without resolving it. A direct value of any other
            // type is logged as the wrong type.
            value = objVal as PdfRef;
            if (value != null)
                return true;

            PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValueType(key, objVal, "Reference"));
            return false;
        }
        #endregion
    }
}
