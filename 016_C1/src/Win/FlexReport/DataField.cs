using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// A field (column) of a data handler's records; its value is that of the handler's current record.
	/// </summary>
	public class DataField
	{
		private readonly Func<object> _getValue;

		internal DataField(string name, Func<object> getValue)
		{
			Name = name;
			_getValue = getValue;
		}

		public string Name { get; private set; }

		public object Value
		{
			get { return _getValue(); }
		}
	}

	/// <summary>
	/// The fields of a data handler.
	/// </summary>
	public class DataFieldCollection : ReadOnlyCollection<DataField>
	{
		internal DataFieldCollection(IList<DataField> fields)
			: base(fields)
		{
		}

		/// <summary>Gets the field with the name, or null.</summary>
		public DataField this[string name]
		{
			get { return this.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)); }
		}
	}
}
