using System;
using System.Collections;

namespace C1.Framework
{
	/// <summary>
	/// A specialized collection for the <see cref="Element"/> objects.
	/// </summary>
	/// <remarks>
	/// <para>As opposed to a normal <c>ArrayList</c>, <c>ElementList</c> automatically
	/// maintains correct <see cref="Element.Parent"/> references.  
	/// </para>
	/// </remarks>
    public class ElementList : ArrayList
    {
		private Element _owner;

		/// <summary>
		/// Creates a new <c>ElementList</c> owned by <paramref name="owner"/> element.
		/// </summary>
		/// <param name="owner">The <see cref="Element"/> object that owns this <c>ElementList</c>.</param>
        public ElementList(Element owner)
        {
			_owner = owner;
        }

		/// <summary>
		/// Gets the <see cref="Element"/> object that owns this <c>ElementList</c>.
		/// </summary>
		public Element Owner
        {
            get
            {
				return _owner;
            }
        }

		/// <summary>
		/// Offsets all elements in the list by the specified amount.
		/// </summary>
		/// <param name="x">The x offset, pixels.</param>
		/// <param name="y">The y offset, pixels.</param>
		public void Offset(int x, int y)
        {
			Offset(x, y, 0, Count);
		}

		/// <summary>
		/// Offsets a set of elements in the list by the specified amount.
		/// </summary>
		/// <param name="x">The x offset, pixels.</param>
		/// <param name="y">The y offset, pixels.</param>
		/// <param name="first">The first element to offset.</param>
		/// <param name="count">The number of elements to offset.</param>
		public void Offset(int x, int y, int first, int count)
		{
			for (int i = 0; i < count; i++)
			{
				this[first + i].Offset(x, y);
			}
		}

		/// <summary>
		/// Depth-first search forward over indices start..end inclusive, for the first visible,
		/// enabled, focusable element, or only a tab stop when tabStopOnly is set. A container that
		/// cannot take focus itself is searched into when nested is true. Returns null if none
		/// match.
		/// </summary>
		internal Element GetNextElement(int start, int end, bool tabStopOnly, bool nested)
		{
			for (int i = start; i <= end; i++)
			{
				Element elt = this[i];
				if (elt != null)
				{
					if (elt.Visible && elt.Enabled && elt.Focusable && (!tabStopOnly || elt.GetFlags(Element.ElementFlags.TabStop)))
						return elt;

					if (nested && elt.HasChildren)
					{
						elt = elt.Children.GetNextElement(0, elt.Children.Count - 1, tabStopOnly, true);
						if (elt != null)
							return elt;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Mirror of GetNextElement: start is the higher index and end the lower, both inclusive.
		/// Nested children are searched from their last element back to their first.
		/// </summary>
		internal Element GetPreviousElement(int start, int end, bool tabStopOnly, bool nested)
		{
			for (int i = start; i >= end; i--)
			{
				Element elt = this[i];
				if (elt != null)
				{
					if (elt.Visible && elt.Enabled && elt.Focusable && (!tabStopOnly || elt.GetFlags(Element.ElementFlags.TabStop)))
						return elt;

					if (nested && elt.HasChildren)
					{
						elt = elt.Children.GetPreviousElement(elt.Children.Count - 1, 0, tabStopOnly, true);
						if (elt != null)
							return elt;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Called when the element list changes. By default this method simply
		/// invalidates the container element.
		/// </summary>
		protected virtual void OnListChanged()
		{
			_owner.SetDirty();
		}

		/// <summary>
		/// Gets or sets element at the specified index.
		/// </summary>
		public new Element this[int index]
		{
			get
			{
				return (Element)base[index];
			}

			set
			{
				// The old element's parent is cleared before the new one is stored and parented.
				// Assigning the same element back changes nothing and raises no change
				// notification.
				Element old = (Element)base[index];
				if(value != old)
				{
					if(old != null)
						old.SetParent(null);
					base[index] = value;
					if(value != null)
						value.SetParent(_owner);
					OnListChanged();
				}
			}
		}

		/// <summary>
		/// Appends an element to the end of this list.
		/// </summary>
		/// <param name="value">The element to append to the end of the list.</param>
		/// <returns>The list index where the element was inserted.</returns>
		public override int Add(object value)
		{
			// Add goes through Insert, so parenting and OnListChanged happen in one place for
			// both.
			int index = Count;
			Insert(index, value);
			return index;
		}

		/// <summary>
		/// Inserts an element to this list.
		/// </summary>
		/// <param name="index">Index of the element.</param>
		/// <param name="value">The element to append to the end of the list.</param>
		public override void Insert(int index, object value)
		{
			Element elt = (Element)value;
			if(elt != null)
				elt.SetParent(_owner);
			base.Insert (index, elt);
			OnListChanged();
		}

		/// <summary>
		/// Inserts the elements in a collection into this list at a specified index.
		/// </summary>
		/// <param name="index">The zero-based index where the element should be inserted.</param>
		/// <param name="c">
		/// The collection whose elements should be inserted into this list.
		/// The collection itself cannot be null, but it can contain elements that are null,
		/// if type <c>Element</c> is a reference type.
		/// </param>
		public override void InsertRange(int index, ICollection c)
        {
        	// Every element of c must be an Element or null, or the cast throws. When that
        	// happens, earlier items already have their parent set but nothing has been inserted.
        	foreach (Element elt in c)
        	{
        		if (elt != null)
        			elt.SetParent(_owner);
        	}
        	base.InsertRange(index, c);
        	OnListChanged();
        }

        /// <summary>
		/// Removes the element at the specified index from this list.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		public override void RemoveAt(int index)
		{
			this[index]?.SetParent(null);
			base.RemoveAt (index);
			OnListChanged();
		}

		/// <summary>
		/// Removes a range of elements from this list.
		/// </summary>
		/// <param name="index">The zero-based index where removal should begin.</param>
		/// <param name="count">The number of elements to remove.</param>
		public override void RemoveRange(int index, int count)
		{
			// Removing at the same index count times works because each removal shifts the next
			// element down. Each pass raises OnListChanged, so a range of n gives n notifications.
			for(int i = 0; i < count; i++)
				RemoveAt(index);
		}

		/// <summary>
		/// Reverses the order of the elements in the specified range.
		/// </summary>
		/// <param name="index">The zero-based starting index of the range to reverse.</param>
		/// <param name="count">The number of elements in the range to reverse.</param>
		public override void Reverse(int index, int count)
		{
			base.Reverse (index, count);
			OnListChanged();
		}

		/// <summary>
		/// Reverses the order of the elements in the entire <c>List</c>.
		/// </summary>
		public override void Reverse()
		{
			base.Reverse ();
			OnListChanged();
		}

		/// <summary>
		/// Removes all elements from this list.
		/// </summary>
		public override void Clear()
		{
			// Null slots, such as GridCell padding, have no parent to clear.
			foreach(Element elt in this)
			{
				elt?.SetParent(null);
			}
			base.Clear();
			OnListChanged();
		}

		/// <summary>
		/// Gets or sets the last element in the list.
		/// </summary>
		public Element Last
		{
			get
			{
				return (Count > 0) ? this[Count - 1] : null;
			}

			set
			{
				// The setter assumes the list is not empty. On an empty list it indexes -1 and
				// throws.
				this[Count - 1] = value;
			}
		}
    }
}
