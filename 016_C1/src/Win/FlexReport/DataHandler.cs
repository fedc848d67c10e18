using System;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// A cursor over the records of a data source: position, bookmarks and the fields of a record.
	/// </summary>
	public abstract class DataHandler : IDisposable
	{
		/// <summary>The fields (columns) of the records; their values are those of the current record.</summary>
		protected DataFieldCollection m_Fields;

		public DataFieldCollection Fields
		{
			get { return m_Fields; }
		}

		public abstract int Count { get; }

		public abstract bool BOF();

		public abstract bool EOF();

		public abstract int GetBookmark();

		public abstract void SetBookmark(int bookmark);

		public abstract void MoveFirst();

		public abstract void MoveLast();

		public abstract void MoveNext();

		public abstract void MovePrevious();

		public virtual void Dispose()
		{
		}
	}
}
