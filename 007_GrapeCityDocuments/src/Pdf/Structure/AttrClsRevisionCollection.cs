/*
 * Holds a StructElement's attribute class revisions; Add(string) creates an entry at revision 0,
 * appends it and returns it.
 */
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Structure
{
	internal class AttrClsRevisionCollection : OwnedCollection<AttrClsRevision>
	{
		internal AttrClsRevisionCollection(StructElement owner)
		{
			base.Owner = owner;
		}

		public AttrClsRevision Add(string attrCls)
		{
			var item = new AttrClsRevision(attrCls);
			Add(item);
			return item;
		}

		public new StructElement Owner { get => (StructElement)base.Owner; }
	}
}
