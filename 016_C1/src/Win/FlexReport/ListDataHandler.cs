using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// A cursor over a list (or a data table's rows); the bookmark is the record's index, and
	/// Count marks the position after the last record.
	/// </summary>
	internal class ListDataHandler : DataHandler
	{
		private readonly IList _list;
		private int _position;

		public ListDataHandler(IList list)
		{
			_list = list;
			m_Fields = new DataFieldCollection(ListBindingHelper.GetListItemProperties(list).Cast<PropertyDescriptor>()
				.Select(pd => new DataField(pd.Name, () => _position >= 0 && _position < _list.Count ? pd.GetValue(_list[_position]) : null)).ToList());
		}

		public override int Count
		{
			get { return _list.Count; }
		}

		public override bool BOF()
		{
			return _position < 0 || _list.Count == 0;
		}

		public override bool EOF()
		{
			return _position >= _list.Count;
		}

		public override int GetBookmark()
		{
			return _position;
		}

		public override void SetBookmark(int bookmark)
		{
			_position = bookmark;
		}

		public override void MoveFirst()
		{
			_position = 0;
		}

		public override void MoveLast()
		{
			_position = _list.Count - 1;
		}

		public override void MoveNext()
		{
			if (_position < _list.Count)
				_position++;
		}

		public override void MovePrevious()
		{
			if (_position >= 0)
				_position--;
		}
	}
}
