namespace C1.Win.FlexReport
{
	/// <summary>
	/// The fields of a subsection.
	/// </summary>
	public class FieldCollection : ReportObjectList<FieldBase>
	{
		private readonly SubSection _owner;

		internal FieldCollection(SubSection owner)
		{
			_owner = owner;
		}

		/// <summary>
		/// The item's subsection is set before it joins the list, so every added field points back
		/// at this subsection.
		/// </summary>
		internal override void AddInt(FieldBase item)
		{
			item.SubSection = _owner;
			base.AddInt(item);
		}

		/// <summary>
		/// The field's subsection is cleared before removal; the index must be within the list.
		/// </summary>
		internal override void RemoveAtInt(int index)
		{
			Items[index].SubSection = null;
			base.RemoveAtInt(index);
		}

		/// <summary>Adds the field and returns it.</summary>
		public FieldBase Add(FieldBase field)
		{
			InternalAdd(field);
			return field;
		}

		/// <summary>
		/// A field that is not in the collection is ignored.
		/// </summary>
		public void Remove(FieldBase field)
		{
			int index = IndexOf(field);
			if (index >= 0)
				InternalRemoveAt(index);
		}

		public override C1FlexReport Report
		{
			get { return _owner.ParentReport; }
		}
	}
}
