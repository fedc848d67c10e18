/*
 * Holds a StructElement's attribute revisions; both Add overloads wrap an Attr (a new one when
 * none is given) at revision 0, append it and return the wrapper.
 */
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Structure
{
	internal class AttrRevisionCollection : OwnedCollection<AttrRevision>
	{
		internal AttrRevisionCollection(StructElement owner)
		{
			base.Owner = owner;
		}

		public AttrRevision Add()
		{
			var item = new AttrRevision(new Attr());
			Add(item);
			return item;
		}

		public AttrRevision Add(Attr attr)
		{
			var item = new AttrRevision(attr);
			Add(item);
			return item;
		}

		public new StructElement Owner { get => (StructElement)base.Owner; }
	}
}
