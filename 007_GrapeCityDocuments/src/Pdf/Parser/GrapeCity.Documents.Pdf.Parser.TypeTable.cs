/*
 * Dictionary that maps keys to parameterless factory delegates, each of which creates a TItem.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Parser
{
	internal class TypeTable<TKey, TItem> : Dictionary<TKey, TypeTable<TKey, TItem>.CreateDelegate>
	{
		public delegate TItem CreateDelegate();

		public TypeTable()
		{
		}
	}
}
