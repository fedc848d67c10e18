/*
 * Holds Attr objects; every change also marks an owning ClassMapDictionary as changed, while other
 * owners get only the base handling.
 */
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Structure
{
	internal class AttrCollection : OwnedCollectionBase<Attr>
	{
		protected internal override void OnChanged()
		{
			base.OnChanged();
			var co = Owner as ClassMapDictionary;
			if (co != null)
				co.Changed = true;
		}
	}
}
