/*
 * Represents a PDF attribute object whose entries live in an IPdfDictHolder, given to the
 * constructor or supplied by the nested Parser. Callers read and edit the entries through
 * Properties. Properties is a live dictionary view that forwards every operation to the holder's
 * Value on each call, so changes made through the view or through the holder are seen by both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Filters;

namespace GrapeCity.Documents.Pdf.Structure
{
	internal class Attr : PdfIndirectSerializableObject
	{
		#region object model

		/// <summary>
		/// Backing store for the entries; every DictWrapper member goes through its Value.
		/// </summary>
		IPdfDictHolder _values;
		/// <summary>
		/// Created once per Attr, so Properties always returns the same wrapper instance.
		/// </summary>
		DictWrapper _valuesWrapper;

		/// <summary>
		/// Keeps the given holder as is, without copying it; the Parser passes the parsed holder in
		/// directly.
		/// </summary>
		internal Attr(IPdfDictHolder values)
		{
			_values = values;
			_valuesWrapper = new DictWrapper(this);
		}

		/// <summary>
		/// A new Attr starts from a new PdfDict rather than a parsed one.
		/// </summary>
		public Attr() : this(new PdfDict()) { }

		public IDictionary<string, object> Properties => _valuesWrapper;

		/// <summary>
		/// Adapts the owner's holder to IDictionary&lt;string, object&gt;; the view is never
		/// read-only, and each mutating member calls OnChanged after the holder changes.
		/// </summary>
		class DictWrapper : IDictionary<string, object>
		{
			public readonly Attr Owner;

			public DictWrapper(Attr owner)
			{
				Owner = owner;
			}

			protected void OnChanged()
			{
			}

			protected void CheckValue(object value)
			{
			}

			object IDictionary<string, object>.this[string key]
			{
				get => Owner._values.Value[key];
				set
				{
					Owner._values.Value[key] = value;
					OnChanged();
				}
			}

			ICollection<string> IDictionary<string, object>.Keys => Owner._values.Value.Keys;

			ICollection<object> IDictionary<string, object>.Values => Owner._values.Value.Values;

			int ICollection<KeyValuePair<string, object>>.Count => Owner._values.Value.Count;

			bool ICollection<KeyValuePair<string, object>>.IsReadOnly => false;

			void IDictionary<string, object>.Add(string key, object value)
			{
				Owner._values.Value.Add(key, value);
				OnChanged();
			}

			void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
			{
				Owner._values.Value.Add(item.Key, item.Value);
				OnChanged();
			}

			void ICollection<KeyValuePair<string, object>>.Clear()
			{
				Owner._values.Value.Clear();
				OnChanged();
			}

			bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
				=> Owner._values.Value.Contains(item);

			bool IDictionary<string, object>.ContainsKey(string key)
				=> Owner._values.Value.ContainsKey(key);

			void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
				=> ((ICollection<KeyValuePair<string, object>>)Owner._values.Value).CopyTo(array, arrayIndex);

			IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
				=> Owner._values.Value.GetEnumerator();

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
				=> Owner._values.Value.GetEnumerator();

			/// <summary>
			/// Calls OnChanged whether or not the key was present, and returns the holder's own
			/// result.
			/// </summary>
			bool IDictionary<string, object>.Remove(string key)
			{
				var rv = Owner._values.Value.Remove(key);
				OnChanged();
				return rv;
			}

			bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
			{
				var rv = ((ICollection<KeyValuePair<string, object>>)Owner._values.Value).Remove(item);
				OnChanged();
				return rv;
			}

			bool IDictionary<string, object>.TryGetValue(string key, out object value)
				=> Owner._values.Value.TryGetValue(key, out value);
		}

		#endregion

		#region internal

		internal class Parser : GrapeCity.Documents.Pdf.Parser.PdfObjParser<Attr, IPdfDictHolder>
		{
			public static readonly Parser Instance = new Parser();

			/// <summary>
			/// Resolves the holder's properties first, then wraps that same holder; it never
			/// rejects input, so it always returns true.
			/// </summary>
			protected override bool TryParse(GrapeCity.Documents.Pdf.Parser.PdfParser parser, IPdfDictHolder value, out Attr obj)
			{
				value.ResolveAllProperties();
				obj = new Attr(value);
				return true;
			}
		}

		#endregion
	}
}
