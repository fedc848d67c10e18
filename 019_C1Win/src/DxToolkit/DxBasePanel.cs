using System.Collections.Generic;

namespace C1.Win.DxToolkit
{
	/// <summary>
	/// An element holding other elements, with padding and spacing between them.
	/// </summary>
	internal abstract class DxBasePanel : DxElement
	{
		/// <summary>Spread alignment shares the free space between the gaps instead of the elements.</summary>
		internal const uint FLAG_JustifyToSpread = 256u;

		private float _lastWidth = float.NaN, _lastHeight = float.NaN, _lastK = float.NaN;

		protected DxBasePanel()
		{
			Elements = new DxElementCollection(this);
		}

		public DxElementCollection Elements { get; private set; }

		public DxPadding Padding { get; set; }

		public float HorizontalSpacing { get; set; }

		public float VerticalSpacing { get; set; }

		/// <summary>
		/// Returns true, with the size of the last layout, when nothing changed since the layout for
		/// the same offered size and scale; otherwise takes note of them and returns false.
		/// </summary>
		internal bool CheckLayout(ref float width, ref float height, float k)
		{
			if (!GetFlags(FLAG_Dirty) && width == _lastWidth && height == _lastHeight && k == _lastK)
			{
				width = PixelWidth;
				height = PixelHeight;
				return true;
			}
			_lastWidth = width;
			_lastHeight = height;
			_lastK = k;
			SetFlags(FLAG_Dirty, false);
			return false;
		}
	}

	/// <summary>
	/// The elements of a panel.
	/// </summary>
	internal class DxElementCollection
	{
		private readonly DxBasePanel _owner;
		private readonly List<DxElement> _list = new List<DxElement>();

		internal DxElementCollection(DxBasePanel owner)
		{
			_owner = owner;
		}

		public List<DxElement> InnerList
		{
			get { return _list; }
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public DxElement this[int index]
		{
			get { return _list[index]; }
		}

		public void Add(DxElement element)
		{
			element.Parent = _owner;
			_list.Add(element);
			_owner.SetDirty();
		}
	}
}
