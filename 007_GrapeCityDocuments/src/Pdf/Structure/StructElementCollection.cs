/*
 * Keeps the ID tree of the owner's structure tree root in step with the child list: each insert,
 * replace, remove and clear updates the ID tree before the base list changes. When the owner, its
 * tree root or the ID tree is absent, the list changes without any ID tree update.
 */
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Structure
{
	internal class StructElementCollection : OwnedCollection<StructElement>
	{
		internal StructElementCollection(IStructElement owner)
		{
			base.Owner = owner;
		}

		/// <summary>
		/// Unregisters each child before clearing, since no items remain to walk afterwards.
		/// </summary>
		protected override void ClearItems()
		{
			var idTree = Owner?.GetStructTreeRoot()?.IDTree;

			if (idTree != null)
			{
				foreach (var item in this)
				{
					idTree.RemoveStructElement(item);
				}
			}

			base.ClearItems();
		}

		protected override void RemoveItem(int index)
		{
			Owner?.GetStructTreeRoot()?.IDTree?.RemoveStructElement(this[index]);

			base.RemoveItem(index);
		}

		protected override void InsertItem(int index, StructElement item)
		{
			Owner?.GetStructTreeRoot()?.IDTree?.AddStructElement(item);

			base.InsertItem(index, item);
		}

		/// <summary>
		/// Passes both the outgoing and incoming element, so the ID tree can swap one for the
		/// other.
		/// </summary>
		protected override void SetItem(int index, StructElement item)
		{
			Owner?.GetStructTreeRoot()?.IDTree?.ReplaceStructElement(this[index], item);

			base.SetItem(index, item);
		}

		internal new IStructElement Owner { get => (IStructElement)base.Owner; }
	}
}
