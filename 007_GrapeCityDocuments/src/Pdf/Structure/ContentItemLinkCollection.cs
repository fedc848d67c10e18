/*
 * Holds the content item links of a StructElement and offers linear searches over them by MCID and
 * struct parent key. Each search returns the first match in list order, or null when none matches.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Structure
{
	/// <summary>
	/// Collection of <see cref="ContentItemLink"/> . Used as the value of the <see cref="StructElement.ContentItemLinks"/> property.
	/// </summary>
	internal class ContentItemLinkCollection : OwnedCollection<ContentItemLink>
	{
		internal ContentItemLinkCollection(StructElement owner)
		{
			base.Owner = owner;
		}

		/// <summary>
		/// Looks for the McidContentItemLink with the given MCID value.
		/// </summary>
		internal McidContentItemLink FindMcidItem(int mcid)
		{
			foreach (var item in this)
			{
				var mcidLink = item as McidContentItemLink;

				if (mcidLink != null && mcidLink.MCID == mcid)
					return mcidLink;
			}

			return null;
		}

		/// <summary>
		/// Looks for the McrContentItemLink with the given structParent and MCID values.
		/// </summary>
		internal McrContentItemLink FindMcrItem(int structParent, int mcid)
		{
			// A null item never matches; otherwise either its StructParent or its StructParents
			// equal to structParent is enough.
			bool checkContentItem(IContentItem ci)
			{
				if (ci == null)
					return false;

				if (ci.StructParent.HasValue)
				{
					if (ci.StructParent.Value == structParent)
						return true;
				}

				if (ci.StructParents.HasValue)
				{
					if (ci.StructParents.Value == structParent)
						return true;
				}

				return false;
			}

			foreach (var item in this)
			{
				var mcrLink = item as McrContentItemLink;

				if (mcrLink != null)
				{
					// A link qualifies if its form XObject, its page or its content stream owner
					// (only when that is an IContentItem) carries the key, and then its MCID must
					// also match; e.g. structParent 3, mcid 0 returns a link whose Page has
					// StructParents 3 and MCID 0.
					if (
						checkContentItem(mcrLink.FormXObject)
						||
						checkContentItem(mcrLink.Page)
						||
						checkContentItem(mcrLink.ContentStreamOwner as IContentItem)
						)
					{
						if (mcrLink.MCID == mcid)
							return mcrLink;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Works on any list, not just this collection; it skips links with no Obj and matches the
		/// object's StructParent or StructParents against the mcid argument, where an unset value
		/// never matches.
		/// </summary>
		internal static ObjrContentItemLink FindObjrWithMCID(IList<ContentItemLink> items, int mcid)
		{
			foreach (var item in items)
			{
				var objr = item as ObjrContentItemLink;

				if (objr != null && objr.Obj != null)
				{
					if (objr.Obj.StructParent == mcid
						||
						objr.Obj.StructParents == mcid)
					{
						return objr;
					}
				}
			}

			return null;
		}

		public new StructElement Owner { get => (StructElement)base.Owner; }
	}
}
