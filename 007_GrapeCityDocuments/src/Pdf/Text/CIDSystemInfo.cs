/*
 * Holds a CID font's character collection: Registry, Ordering and Supplement. These values are
 * fixed at construction, and two shared instances are predefined for the Adobe Identity and UCS
 * collections.
 */
using System;
using System.Text;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Text
{
	internal class CIDSystemInfo
	{

		string _registry;

		string _ordering;

		Int32 _supplement;

		public static readonly CIDSystemInfo AdobeIdentity = new CIDSystemInfo("Adobe", "Identity", 0);

		public static readonly CIDSystemInfo AdobeUCS = new CIDSystemInfo("Adobe", "UCS", 0);

		public CIDSystemInfo(string registry, string ordering, Int32 supplement)
		{
			_registry = registry;
			_ordering = ordering;
			_supplement = supplement;
		}

		/// <summary>
		/// A missing Registry or Ordering becomes null, and a missing Supplement becomes 0.
		/// </summary>
		internal static CIDSystemInfo Parse(IPdfDictHolder pdh)
		{
			return new CIDSystemInfo
				(
				pdh.GetString("Registry", null),
				pdh.GetString("Ordering", null),
				pdh.GetInt("Supplement", 0)
				);
		}

		public string Registry => _registry;

		public string Ordering => _ordering;

		public int Supplement => _supplement;
	}
}
