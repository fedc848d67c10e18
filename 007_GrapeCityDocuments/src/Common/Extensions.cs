/*
 * Small helpers: a repeated byte write for streams, and bulk copies that add each source entry to
 * an ObservableCollection, SortedList or Dictionary one at a time. Clone builds on the Dictionary
 * copy.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace GrapeCity.Documents.Common
{
	#region Extensions

	/// <summary>
	/// Defines extension methods.
	/// </summary>
	internal static class Extensions
	{
		public static void WriteBytes(this Stream stream, byte b, int count)
		{
			// A count of zero or less writes nothing.
			for (int i = 0; i < count; i++)
				stream.WriteByte(b);
		}

		public static void AddRange<T>(this ObservableCollection<T> dst, IEnumerable<T> src)
		{
			// Each item goes through Add, so every item raises its own change notification.
			foreach (T item in src)
				dst.Add(item);
		}

		public static void AddRange<TKey, TValue>(this SortedList<TKey, TValue> dst, SortedList<TKey, TValue> src)
		{
			// Uses Add, so a key already present in the destination throws and stops the copy
			// partway.
			foreach (var entry in src)
				dst.Add(entry.Key, entry.Value);
		}

		public static void AddRange<TKey, TValue>(this Dictionary<TKey, TValue> dst, Dictionary<TKey, TValue> src)
		{
			foreach (var entry in src)
				dst.Add(entry.Key, entry.Value);
		}

		/// <summary>
		/// The result uses the default key comparer, not the source's comparer.
		/// </summary>
		public static Dictionary<TKey, TValue> Clone<TKey, TValue>(this Dictionary<TKey, TValue> dict)
		{
			var result = new Dictionary<TKey, TValue>();
			result.AddRange(dict);
			return result;
		}
	}
	#endregion
}
