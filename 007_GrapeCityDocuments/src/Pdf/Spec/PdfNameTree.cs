using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// Walks a name tree (PDF 1.7, 7.9.6): for each key of a Names array the callback gets the key,
	/// the array and the index of the value, which it reads itself. Kids are followed depth first;
	/// a node met twice is skipped.
	/// </summary>
	internal static class PdfNameTree<T>
	{
		public static void ReadNameTree(IPdfDictHolder node, Action<string, IPdfArrayHolder, int> readValue)
		{
			Read(node, readValue, new HashSet<IPdfDictHolder>());
		}

		private static void Read(IPdfDictHolder node, Action<string, IPdfArrayHolder, int> readValue, HashSet<IPdfDictHolder> seen)
		{
			if (!seen.Add(node))
				return;
			if (node.TryGetArray("Names", out var names))
			{
				for (int i = 0; i + 1 < names.Value.Count; i += 2)
				{
					if (names.TryGetString(i, out var key, false))
						readValue(key.AsString(), names, i + 1);
					else if (names.TryGetName(i, out var name, false))
						readValue(name, names, i + 1);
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
