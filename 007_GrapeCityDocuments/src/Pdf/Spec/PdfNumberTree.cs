using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// Walks a number tree (PDF 1.7, 7.9.7): for each key of a Nums array the callback gets the key,
	/// the array and the index of the value. Kids are followed depth first; a node met twice is
	/// skipped.
	/// </summary>
	internal static class PdfNumberTree<T>
	{
		public static void ReadNumberTree(IPdfDictHolder node, Action<int, IPdfArrayHolder, int> readValue)
		{
			Read(node, readValue, new HashSet<IPdfDictHolder>());
		}

		private static void Read(IPdfDictHolder node, Action<int, IPdfArrayHolder, int> readValue, HashSet<IPdfDictHolder> seen)
		{
			if (!seen.Add(node))
				return;
			if (node.TryGetArray("Nums", out var nums))
			{
				for (int i = 0; i + 1 < nums.Value.Count; i += 2)
				{
					if (nums.TryGetInt(i, out int key, false))
						readValue(key, nums, i + 1);
				}
			}
			if (node.TryGetArray("Kids", out var kids))
			{
				for (int i = 0; i < kids.Value.Count; i++)
				{
					if (kids.TryGetDict(i, out var kid))
						Read(kid, readValue, seen);
				}
			}
		}
	}
}
