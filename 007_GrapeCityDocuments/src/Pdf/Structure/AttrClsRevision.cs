/*
 * Pairs an attribute class name with a revision number, and keeps a back-reference to the
 * AttrClsRevisionCollection holding it, through which the owning StructElement is reached.
 */
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Structure
{
	internal class AttrClsRevision : IOwnedObject
	{
		#region object model

		AttrClsRevisionCollection _owner;

		string _attrClsName;

		int _revision;

		public AttrClsRevision(string attrClsName, int revision = 0)
		{
			_attrClsName = attrClsName;
			_revision = revision;
		}

		/// <summary>
		/// Copies only the name and revision, so the clone has no owner until it is added to a
		/// collection.
		/// </summary>
		public AttrClsRevision Clone()
			=> new AttrClsRevision(_attrClsName, _revision);

		public AttrClsRevisionCollection Owner => _owner;

		/// <summary>
		/// Null while the item belongs to no collection.
		/// </summary>
		public StructElement StructElement => _owner?.Owner;

		public string AttrClsName
		{
			get => _attrClsName;
			set
			{
				if (_attrClsName == value)
					return;
				_attrClsName = value;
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

		object IOwnedObject.Owner{ get=>_owner; set=>_owner = (AttrClsRevisionCollection)value; }

		#endregion

	}
}
