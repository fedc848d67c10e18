/*
 * Pairs an Attr with a revision number, with a back-reference to the owning AttrRevisionCollection
 * through which StructElement is reached.
 */
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Structure
{
	internal class AttrRevision : IOwnedObject
	{
		#region object model

		AttrRevisionCollection _owner;

		Attr _attr;

		int _revision;

		public AttrRevision(Attr attr, int revision = 0)
		{
			_attr = attr;
			_revision = revision;
		}

		public AttrRevisionCollection Owner => _owner;

		public StructElement StructElement => _owner?.Owner;

		public Attr Attr
		{
			get => _attr;
			set
			{
				// Compares by reference, so assigning the same instance does nothing, but a
				// distinct Attr with equal entries still replaces it.
				if (ReferenceEquals(_attr, value))
					return;
				_attr = value;
			}
		}

		public int Revision
		{
			get => _revision;
			set
			{
				if (_revision == value)
					return;
				_revision = value;
			}
		}

		#endregion

		#region internal

		object IOwnedObject.Owner { get => _owner; set => _owner = (AttrRevisionCollection)value; }

		#endregion
	}
}
