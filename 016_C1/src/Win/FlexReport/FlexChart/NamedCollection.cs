using System.Collections.ObjectModel;
using System.Linq;

namespace C1.Win.FlexReport.FlexChart
{
	/// <summary>
	/// A collection of named chart objects that owns them: an added object's owner is the collection.
	/// </summary>
	public class NamedCollection<T> : Collection<T> where T : ChartNamedObject
	{
		/// <summary>Gets the chart field holding the collection, or null.</summary>
		public object Owner { get; internal set; }

		/// <summary>Gets the first object with the name, or null.</summary>
		public T this[string name]
		{
			get { return this.FirstOrDefault(item => item.Name == name); }
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			item.Owner = this;
		}

		protected override void SetItem(int index, T item)
		{
			this[index].Owner = null;
			base.SetItem(index, item);
			item.Owner = this;
		}

		protected override void RemoveItem(int index)
		{
			this[index].Owner = null;
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			foreach (T item in this)
				item.Owner = null;
			base.ClearItems();
		}
	}
}
