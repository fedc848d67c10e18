/*
 * A growable list of value types, kept as a backing array plus a live count, that hands out
 * elements by reference and takes them as in-parameters. Insertions grow the array through
 * EnsureCapacity. Removals shift the tail left and reset freed slots to default. Search and sort
 * members take struct-specific delegates or comparers. Several loops are unrolled in groups of
 * four or eight with a separate remainder pass; the unrolling does not change which elements are
 * visited or in what order.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace GrapeCity.Documents.Common
{
  internal class StructList<T> where T : struct
  {
    /// <summary>
    /// Shared by every empty instance of the same T; it has length zero, so any add first replaces
    /// it through EnsureCapacity before writing.
    /// </summary>
    private static T[] _emptyArray = new T[0];
    private T[] _items;
    private object _syncRoot;
    /// <summary>
    /// Number of live elements; slots from _size up to the array length are not part of the list,
    /// and the removal methods reset them to default.
    /// </summary>
    private int _size;

    public StructList()
    {
      this._items = StructList<T>._emptyArray;
    }

    public StructList(int capacity)
    {
      // A zero or negative capacity falls back to the shared empty array instead of throwing.
      this._items = capacity > 0 ? new T[capacity] : StructList<T>._emptyArray;
    }

    public StructList(T[] array, int arrayIndex, int count)
    {
      if (array == null) throw new ArgumentNullException("array");
      if (count > 0)
      {
        this._items = new T[count];
        Array.Copy(array, arrayIndex, this._items, 0, count);
        this._size = count;
      }
      else
        this._items = StructList<T>._emptyArray;
    }

    public StructList(IEnumerable<T> collection)
    {
      if (collection == null)
        throw new ArgumentNullException(nameof (collection));
      // Known-size collections are copied in one CopyTo into an exactly sized array; other
      // sequences are added one at a time and grow by doubling.
      if (collection is ICollection<T> objs)
      {
        int count = objs.Count;
        if (count == 0)
        {
          this._items = StructList<T>._emptyArray;
        }
        else
        {
          this._items = new T[count];
          objs.CopyTo(this._items, 0);
          this._size = count;
        }
      }
      else
      {
        this._items = StructList<T>._emptyArray;
        using (IEnumerator<T> enumerator = collection.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            T current = enumerator.Current;
            this.Add(in current);
          }
        }
      }
    }

    /// <summary>
    /// Bounds are checked only against the backing array, not against Count. The returned reference
    /// targets the array of the moment, so it no longer tracks the list once a later growth
    /// replaces _items.
    /// </summary>
    public ref T this[int index] => ref this._items[index];

    public int Count => this._size;

    public int Capacity
    {
      get => this._items.Length;
      set
      {
        if (value == this._items.Length)
          return;
        // Shrinking below Count drops the trailing elements; a value of zero or less resets to the
        // shared empty array and empties the list.
        if (value > 0)
        {
          T[] objArray = new T[value];
          if (this._size > value)
            this._size = value;
          if (this._size > 0)
            Array.Copy(this._items, 0, objArray, 0, this._size);
          this._items = objArray;
        }
        else
        {
          this._items = StructList<T>._emptyArray;
          this._size = 0;
        }
      }
    }

    /// <summary>
    /// Exposes the backing array itself, including unused slots past Count; it is replaced whenever
    /// capacity changes.
    /// </summary>
    public T[] InnerArray => this._items;

    public object SyncRoot
    {
      get
      {
        // CompareExchange installs the new object only if none is set yet, so concurrent first
        // callers all end up with the same lock object.
        if (this._syncRoot == null)
          Interlocked.CompareExchange(ref this._syncRoot, new object(), (object) null);
        return this._syncRoot;
      }
    }

    public void Clear()
    {
      // Only the used part is cleared, which relies on slots past Count already holding default.
      if (this._size <= 0)
        return;
      Array.Clear(this._items, 0, this._size);
      this._size = 0;
    }

    public void Add(in T item)
    {
      // Growth happens only when the array is full; after it, the new element goes at the old
      // Count.
      if (this._size == this._items.Length)
        this.EnsureCapacity(this._size + 1);
      T[] items = this._items;
      int size = this._size;
      this._size = size + 1;
      int index = size;
      items[index] = item;
    }

    public void AddArray(T[] array, int arrayIndex, int count)
    {
      if (array == null)
        throw new ArgumentNullException("array");
      if (count <= 0)
        return;
      // The array grows to fit the whole range before it is copied after the current end, so
      // AddArray reallocates at most once.
      this.EnsureCapacity(this._size + count);
      Array.Copy(array, arrayIndex, this._items, this._size, count);
      this._size += count;
    }

    public void AddRange(IEnumerable<T> collection)
    {
      this.InsertRange(this._size, collection);
    }

    public void Insert(int index, in T item)
    {
      // An index equal to Count appends; smaller indexes shift the tail one slot right before the
      // write.
      if (index > this._size)
        throw new ArgumentOutOfRangeException(nameof (index));
      if (this._size == this._items.Length)
        this.EnsureCapacity(this._size + 1);
      if (index < this._size)
        Array.Copy(this._items, index, this._items, index + 1, this._size - index);
      this._items[index] = item;
      ++this._size;
    }

    public void InsertArray(int index, T[] array, int arrayIndex, int count)
    {
      if (array == null)
        throw new ArgumentNullException("array");
      if (index > this._size)
        throw new ArgumentOutOfRangeException(nameof (index));
      if (count <= 0)
        return;
      this.EnsureCapacity(this._size + count);
      if (index < this._size)
        Array.Copy(this._items, index, this._items, index + count, this._size - index);
      // When the source is this list's own array, the shift above has already moved part of the
      // source range, so the copy is done in two pieces.
      if (this._items != array)
      {
        Array.Copy(array, arrayIndex, this._items, index, count);
      }
      else
      {
        // sourceIndex1 counts the source elements lying before index, which the shift left in
        // place; those are copied first, capped at count.
        int sourceIndex1 = index - arrayIndex;
        if (sourceIndex1 > 0)
        {
          if (sourceIndex1 > count)
            sourceIndex1 = count;
          Array.Copy(array, arrayIndex, array, index, sourceIndex1);
        }
        else
          sourceIndex1 = 0;
        int length = count - sourceIndex1;
        if (length > 0)
        {
          // The rest of the source sat at or after index and was shifted right by count, so it is
          // read from its new position. Example: size 6, index 2, arrayIndex 1, count 3 copies old
          // slot 1 to slot 2, then old slots 2 and 3, now at 5 and 6, to slots 3 and 4.
          int sourceIndex2 = arrayIndex + count + count - length;
          int destinationIndex = index + count - length;
          Array.Copy(array, sourceIndex2, array, destinationIndex, length);
        }
      }
      this._size += count;
    }

    public void InsertRange(int index, IEnumerable<T> collection)
    {
      if (collection == null)
        throw new ArgumentNullException(nameof (collection));
      if (index > this._size)
        throw new ArgumentOutOfRangeException(nameof (index));
      // For an ICollection the count is known, so the tail is shifted once and the items are
      // copied straight into the gap; otherwise each element is inserted singly, which shifts the
      // tail once per element.
      if (collection is ICollection<T> objs)
      {
        int count = objs.Count;
        if (count > 0)
        {
          this.EnsureCapacity(this._size + count);
          if (index < this._size)
            Array.Copy(this._items, index, this._items, index + count, this._size - index);
          objs.CopyTo(this._items, index);
          this._size += count;
        }
      }
      else
      {
        using (IEnumerator<T> enumerator = collection.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            T current = enumerator.Current;
            this.Insert(index++, in current);
          }
        }
      }
    }

    public int RemoveAll(StructPredicate<T> match)
    {
      if (match == null)
        throw new ArgumentNullException(nameof (match));
      T[] innerArray = this.InnerArray;
      int count = this.Count;
      int index1 = 0;
      // Finds the first element to remove; if none matches, nothing is written and 0 is returned.
      while (index1 < count && !match.Invoke(innerArray[index1]))
        ++index1;
      if (index1 >= count)
        return 0;
      // Compacts the kept elements toward index1, skipping runs of matches, and then resets the
      // vacated tail to default. Example: [a, X, b, X, X, c] with X removed becomes [a, b, c] and
      // returns 3.
      for (int index2 = index1 + 1; index2 < count; ++index2)
      {
        while (index2 < count && match.Invoke(innerArray[index2]))
          ++index2;
        if (index2 < count)
          innerArray[index1++] = innerArray[index2];
      }
      Array.Clear(innerArray, index1, count - index1);
      int num = count - index1;
      this._size = index1;
      return num;
    }

    public void RemoveAt(int index)
    {
      // length is the new Count; the elements after index move left by one and the freed last slot
      // is reset to default.
      int length = this._size - 1;
      if (index > length)
        throw new ArgumentOutOfRangeException(nameof (index));
      this._size = length;
      if (index < length)
        Array.Copy(this._items, index + 1, this._items, index, length - index);
      this._items[length] = default (T);
    }

    public void RemoveRange(int index, int count)
    {
      if (index < 0 || index > this._size)
        throw new ArgumentOutOfRangeException(nameof (index));
      if (count < 0 || this._size - index < count)
        throw new ArgumentOutOfRangeException(nameof (count));
      if (count <= 0)
        return;
      // Moves the elements after the removed range left by count, then resets the count slots
      // vacated at the end.
      int length = this._size - count;
      this._size = length;
      if (index < length)
        Array.Copy(this._items, index + count, this._items, index, length - index);
      Array.Clear(this._items, length, count);
    }

    public void Reverse()
    {
      this.Reverse(0, this._size);
    }

    public void Reverse(int index, int count)
    {
      if (index < 0 || index > this._size)
        throw new ArgumentOutOfRangeException(nameof (index));
      if (count < 0 || this._size - index < count)
        throw new ArgumentOutOfRangeException(nameof (count));
      Array.Reverse(this._items, index, count);
    }

    public int BinarySearch(int index, int count, in T item, StructComparison<T> comparison)
    {
      if (comparison == null)
        throw new ArgumentNullException(nameof (comparison));
      if (index < 0 || index > this._size)
        throw new ArgumentOutOfRangeException(nameof (index));
      if (count < 0 || this._size - index < count)
        throw new ArgumentOutOfRangeException(nameof (count));
      T[] items = this._items;
      int num1 = index;
      int num2 = index + count - 1;
      while (num1 <= num2)
      {
        // Takes the midpoint as low plus half the gap, which avoids overflowing low + high; the
        // shift applies after the subtraction.
        int index1 = (num2 - num1 >> 1) + num1;
        int num3 = comparison(items[index1], item);
        if (num3 == 0)
          return index1;
        if (num3 < 0)
          num1 = index1 + 1;
        else
          num2 = index1 - 1;
      }
      // When the item is not found, returns the bitwise complement of the insertion point, which
      // is negative. Example: searching 4 in [1, 3, 5] ends with low 2 and returns ~2, that is -3.
      // The range must already be ordered by the same comparison.
      return ~num1;
    }

    public int BinarySearch(int index, int count, in T item, IStructComparer<T> comparer)
    {
      if (comparer == null)
        throw new ArgumentNullException(nameof (comparer));
      if (index < 0 || index > this._size)
        throw new ArgumentOutOfRangeException(nameof (index));
      if (count < 0 || this._size - index < count)
        throw new ArgumentOutOfRangeException(nameof (count));
      T[] items = this._items;
      int num1 = index;
      int num2 = index + count - 1;
      while (num1 <= num2)
      {
        int index1 = (num2 - num1 >> 1) + num1;
        int num3 = comparer.Compare(items[index1], item);
        if (num3 == 0)
          return index1;
        if (num3 < 0)
          num1 = index1 + 1;
        else
          num2 = index1 - 1;
      }
      return ~num1;
    }

    public void Sort(StructComparison<T> comparison)
    {
      this.Sort(0, this._size, comparison);
    }

    public void Sort(int index, int count, StructComparison<T> comparison)
    {
      if (comparison == null)
        throw new ArgumentNullException(nameof (comparison));
      if (index < 0 || index > this._size)
        throw new ArgumentOutOfRangeException(nameof (index));
      if (count < 0 || this._size - index < count)
        throw new ArgumentOutOfRangeException(nameof (count));
      // Ranges of up to 32 elements use SimpleSort in place; larger ones sort an index array and
      // then permute the elements.
      if (count <= 1)
        return;
      if (count <= 32)
      {
        StructList<T>.SimpleSort(this._items, index, count, comparison);
      }
      else
      {
        int[] keys = new int[count];
        // count & 2147483640 rounds count down to a multiple of 8 for the unrolled fill, and the
        // loop after it fills the last zero to seven keys. Each key is an absolute array position,
        // index plus offset.
        int num1 = count & 2147483640;
        int num2 = 0;
        while (num2 < num1)
        {
          int num3 = num2 + index;
          keys[num2] = num3;
          keys[num2 + 1] = num3 + 1;
          keys[num2 + 2] = num3 + 2;
          keys[num2 + 3] = num3 + 3;
          keys[num2 + 4] = num3 + 4;
          keys[num2 + 5] = num3 + 5;
          keys[num2 + 6] = num3 + 6;
          keys[num2 + 7] = num3 + 7;
          num2 += 8;
        }
        for (int index1 = num1; index1 < count; ++index1)
          keys[index1] = index1 + index;
        T[] items = this._items;
        // Array.Sort moves only the int keys, and the comparer looks up elements by key in items,
        // which stay unchanged until the permutation below. The sort is not guaranteed stable, so
        // equal elements may change order.
        Array.Sort<int>(keys, 0, count, (IComparer<int>) new StructList<T>.InnerComparer1(items, comparison));
        // A copy of the range is needed because writing the sorted order directly into items would
        // overwrite elements that are still to be read. Example: index 10 and keys sorted to [12,
        // 10, 11] put old slot 12 at 10, old 10 at 11 and old 11 at 12.
        T[] array = new T[count];
        Array.Copy(items, index, array, 0, count);
        for (int index2 = 0; index2 < count; ++index2)
          items[index2 + index] = array[keys[index2] - index];
      }
    }

    public void Sort(IStructComparer<T> comparer)
    {
      this.Sort(0, this._size, comparer);
    }

    public void Sort(int index, int count, IStructComparer<T> comparer)
    {
      if (comparer == null)
        throw new ArgumentNullException(nameof (comparer));
      if (index < 0 || index > this._size)
        throw new ArgumentOutOfRangeException(nameof (index));
      if (count < 0 || this._size - index < count)
        throw new ArgumentOutOfRangeException(nameof (count));
      if (count <= 1)
        return;
      if (count <= 32)
      {
        StructList<T>.SimpleSort(this._items, index, count, comparer);
      }
      else
      {
        int[] keys = new int[count];
        int num1 = count & 2147483640;
        int num2 = 0;
        while (num2 < num1)
        {
          int num3 = num2 + index;
          keys[num2] = num3;
          keys[num2 + 1] = num3 + 1;
          keys[num2 + 2] = num3 + 2;
          keys[num2 + 3] = num3 + 3;
          keys[num2 + 4] = num3 + 4;
          keys[num2 + 5] = num3 + 5;
          keys[num2 + 6] = num3 + 6;
          keys[num2 + 7] = num3 + 7;
          num2 += 8;
        }
        for (int index1 = num1; index1 < count; ++index1)
          keys[index1] = index1 + index;
        T[] items = this._items;
        // Same key sort and permutation as the StructComparison overload, with the comparer
        // wrapped by InnerComparer2.
        Array.Sort<int>(keys, 0, count, (IComparer<int>) new StructList<T>.InnerComparer2(items, comparer));
        T[] array = new T[count];
        Array.Copy(items, index, array, 0, count);
        for (int index2 = 0; index2 < count; ++index2)
          items[index2 + index] = array[keys[index2] - index];
      }
    }

    private static void SimpleSort(T[] items, int index, int count, StructComparison<T> comparison)
    {
      // Four or more elements use insertion sort: each element is taken out and larger
      // predecessors shift right until its place is found. Two elements need one compare-and-swap,
      // and three use a fixed sequence of three that leaves them ordered. Counts below two never
      // reach here.
      if (count > 3)
      {
        --count;
        for (int index1 = 0; index1 < count; ++index1)
        {
          int index2 = index1 + index;
          T obj = items[index2 + 1];
          while (index2 >= index)
          {
            if (comparison(obj, items[index2]) < 0)
            {
              items[index2 + 1] = items[index2];
              --index2;
            }
            else
              break;
          }
          items[index2 + 1] = obj;
        }
      }
      else if (count == 2)
        StructList<T>.SwapIfGreater(items, index, index + 1, comparison);
      else
      {
        StructList<T>.SwapIfGreater(items, index, index + 1, comparison);
        StructList<T>.SwapIfGreater(items, index, index + 2, comparison);
        StructList<T>.SwapIfGreater(items, index + 1, index + 2, comparison);
      }
    }

    private static void SwapIfGreater(T[] items, int lo, int hi, StructComparison<T> comparison)
    {
      // Swaps only when the first element compares strictly greater, so equal elements stay put.
      if (comparison(items[lo], items[hi]) <= 0)
        return;
      T obj = items[lo];
      items[lo] = items[hi];
      items[hi] = obj;
    }

    private static void SimpleSort(T[] items, int index, int count, IStructComparer<T> comparer)
    {
      if (count > 3)
      {
        --count;
        for (int index1 = 0; index1 < count; ++index1)
        {
          int index2 = index1 + index;
          T obj = items[index2 + 1];
          while (index2 >= index)
          {
            if (comparer.Compare(obj, items[index2]) < 0)
            {
              items[index2 + 1] = items[index2];
              --index2;
            }
            else
              break;
          }
          items[index2 + 1] = obj;
        }
      }
      else if (count == 2)
        StructList<T>.SwapIfGreater(items, index, index + 1, comparer);
      else
      {
        StructList<T>.SwapIfGreater(items, index, index + 1, comparer);
        StructList<T>.SwapIfGreater(items, index, index + 2, comparer);
        StructList<T>.SwapIfGreater(items, index + 1, index + 2, comparer);
      }
    }

    private static void SwapIfGreater(T[] items, int lo, int hi, IStructComparer<T> comparer)
    {
      if (comparer.Compare(items[lo], items[hi]) <= 0)
        return;
      T obj = items[lo];
      items[lo] = items[hi];
      items[hi] = obj;
    }

    public void ForEach(StructAction<T> action)
    {
      if (action == null)
        throw new ArgumentNullException(nameof (action));
      T[] items = this._items;
      // _size & 2147483644 rounds Count down to a multiple of 4 for the unrolled part, and the
      // loop after it handles the last zero to three elements. Each call receives a ref, so the
      // action can change elements in place.
      int num1 = this._size & 2147483644;
      int index1 = 0;
      while (index1 < num1)
      {
        action.Invoke(ref items[index1]);
        action.Invoke(ref items[index1 + 1]);
        action.Invoke(ref items[index1 + 2]);
        action.Invoke(ref items[index1 + 3]);
        index1 += 4;
      }
      for (; index1 < this._size; ++index1)
        action.Invoke(ref items[index1]);
    }

    public StructList<TOutput> ConvertAll<TOutput>(StructConverter<T, TOutput> converter) where TOutput : struct
    {
      if (converter == null)
        throw new ArgumentNullException(nameof (converter));
      int size = this._size;
      // The output array is sized to Count up front, each converted value is written straight into
      // it through the out parameter, and then the count is set.
      StructList<TOutput> outputList = new StructList<TOutput>(size);
      T[] items = this._items;
      TOutput[] objArray = outputList._items;
      for (int index = 0; index < size; ++index)
        converter.Invoke(in items[index], out objArray[index]);
      outputList._size = size;
      return outputList;
    }

    public StructList<T> GetRange(int index, int count)
    {
      if (index < 0 || index > this._size)
        throw new ArgumentOutOfRangeException(nameof (index));
      if (count < 0 || this._size - index < count)
        throw new ArgumentOutOfRangeException(nameof (count));
      // An empty range returns a fresh empty list; otherwise the elements are copied, so the
      // result does not share storage with this list.
      if (count == 0)
        return new StructList<T>();
      StructList<T> structList = new StructList<T>(count);
      Array.Copy(this._items, index, structList._items, 0, count);
      structList._size = count;
      return structList;
    }

    public bool Exists(StructPredicate<T> match)
    {
      return this.FindIndex(match) != -1;
    }

    public int CountAll(StructPredicate<T> match)
    {
      if (match == null)
        throw new ArgumentNullException(nameof (match));
      T[] items = this._items;
      int num1 = 0;
      int num2 = this._size & 2147483644;
      int num3 = 0;
      while (num1 < num2)
      {
        if (match.Invoke(items[num1]))
          ++num3;
        if (match.Invoke(items[num1 + 1]))
          ++num3;
        if (match.Invoke(items[num1 + 2]))
          ++num3;
        if (match.Invoke(items[num1 + 3]))
          ++num3;
        num1 += 4;
      }
      while (num1 < this._size)
      {
        if (match.Invoke(items[num1]))
          ++num3;
        ++num1;
      }
      return num3;
    }

    public StructList<T> FindAll(StructPredicate<T> match)
    {
      if (match == null)
        throw new ArgumentNullException(nameof (match));
      StructList<T> structList = new StructList<T>();
      T[] items = this._items;
      int size = this._size;
      for (int index = 0; index < size; ++index)
      {
        // Matching elements are appended one by one, so the result grows by doubling from zero.
        if (match(items[index]))
          structList.Add(items[index]);
      }
      return structList;
    }

    public int FindIndex(StructPredicate<T> match)
    {
      if (match == null)
        throw new ArgumentNullException(nameof (match));
      T[] items = this._items;
      int num1 = 0;
      int num2 = this._size & 2147483644;
      while (num1 < num2)
      {
        if (match.Invoke(items[num1]))
          return num1;
        if (match.Invoke(items[num1 + 1]))
          return num1 + 1;
        if (match.Invoke(items[num1 + 2]))
          return num1 + 2;
        if (match.Invoke(items[num1 + 3]))
          return num1 + 3;
        num1 += 4;
      }
      while (num1 < this._size)
      {
        if (match.Invoke(items[num1]))
          return num1;
        ++num1;
      }
      return -1;
    }

    public int FindIndex(int startIndex, StructPredicate<T> match)
    {
      return this.FindIndex(startIndex, this._size - startIndex, match);
    }

    public int FindIndex(int startIndex, int count, StructPredicate<T> match)
    {
      if (startIndex > this._size)
        throw new ArgumentOutOfRangeException(nameof (startIndex));
      if (count < 0 || startIndex > this._size - count)
        throw new ArgumentOutOfRangeException(nameof (count));
      if (match == null)
        throw new ArgumentNullException(nameof (match));
      T[] items = this._items;
      int num = startIndex + count;
      int index1;
      // Searches in three phases: single steps until the index is a multiple of 4, unrolled blocks
      // of four up to the end rounded down to a multiple of 4, then single steps to the end.
      // Example: start 2 and count 9 give end 11 and check 2 and 3, then 4 to 7, then 8, 9 and 10.
      for (index1 = startIndex; index1 < num && (index1 & 3) != 0; ++index1)
      {
        if (match.Invoke(items[index1]))
          return index1;
      }
      int index2 = num & 2147483644;
      for (; index1 < index2; index1 += 4)
      {
        if (match.Invoke(items[index1]))
          return index1;
        if (match.Invoke(items[index1 + 1]))
          return index1 + 1;
        if (match.Invoke(items[index1 + 2]))
          return index1 + 2;
        if (match.Invoke(items[index1 + 3]))
          return index1 + 3;
      }
      while (index1 < num)
      {
        if (match.Invoke(items[index1]))
          return index1;
        ++index1;
      }
      return -1;
    }

    public int FindLastIndex(StructPredicate<T> match)
    {
      if (match == null)
        throw new ArgumentNullException(nameof (match));
      T[] items = this._items;
      int num1;
      // Steps down singly until the index is 3 modulo 4 or below zero, then checks blocks of four
      // from the top. Example: with Count 6 it checks 5 and 4 singly, then 3, 2, 1 and 0.
      for (num1 = this._size - 1; num1 >= 0 && (num1 & 3) != 3; --num1)
      {
        if (match.Invoke(items[num1]))
          return num1;
      }
      while (num1 >= 0)
      {
        num1 -= 4;
        if (match.Invoke(items[num1 + 4]))
          return num1 + 4;
        if (match.Invoke(items[num1 + 3]))
          return num1 + 3;
        if (match.Invoke(items[num1 + 2]))
          return num1 + 2;
        if (match.Invoke(items[num1 + 1]))
          return num1 + 1;
      }
      return -1;
    }

    public int FindLastIndex(int startIndex, StructPredicate<T> match)
    {
      // Searches from startIndex down to index 0.
      return this.FindLastIndex(startIndex, startIndex + 1, match);
    }

    public int FindLastIndex(int startIndex, int count, StructPredicate<T> match)
    {
      if (match == null)
        throw new ArgumentNullException(nameof (match));
      // On an empty list only startIndex -1 is accepted, and then count must be 0, which yields
      // -1.
      if (this._size == 0)
      {
        if (startIndex != -1)
          throw new ArgumentOutOfRangeException(nameof (startIndex));
      }
      else if (startIndex >= this._size)
        throw new ArgumentOutOfRangeException(nameof (startIndex));
      if (count < 0 || startIndex - count + 1 < 0)
        throw new ArgumentOutOfRangeException(nameof (count));
      T[] items = this._items;
      // num1 is the exclusive lower bound, so the elements from startIndex down to startIndex -
      // count + 1 are searched.
      int num1 = startIndex - count;
      int index1;
      for (index1 = startIndex; index1 > num1 && (index1 & 3) != 3; --index1)
      {
        if (match.Invoke(items[index1]))
          return index1;
      }
      // num2 is num1 + 4 rounded down to a multiple of 4 and stops the block loop; the final loop
      // covers what remains above num1. Example: startIndex 9 and count 8 give num1 1 and check 9
      // and 8, then 7 to 4 as a block, then 3 and 2.
      int num2 = num1 + 4 & 2147483644;
      while (index1 > num2)
      {
        index1 -= 4;
        if (match.Invoke(items[index1 + 4]))
          return index1 + 4;
        if (match.Invoke(items[index1 + 3]))
          return index1 + 3;
        if (match.Invoke(items[index1 + 2]))
          return index1 + 2;
        if (match.Invoke(items[index1 + 1]))
          return index1 + 1;
      }
      while (index1 > num1)
      {
        if (match.Invoke(items[index1]))
          return index1;
        --index1;
      }
      return -1;
    }

    public bool TrueForAll(StructPredicate<T> match)
    {
      if (match == null)
        throw new ArgumentNullException(nameof (match));
      T[] items = this._items;
      int num1 = this._size & 2147483644;
      int index1 = 0;
      while (index1 < num1)
      {
        // Stops at the first element that fails; an empty list returns true.
        if (!match.Invoke(items[index1]) || !match.Invoke(items[index1 + 1]) || (!match.Invoke(items[index1 + 2]) || !match.Invoke(items[index1 + 3])))
          return false;
        index1 += 4;
      }
      while (index1 < this._size)
      {
        if (!match.Invoke(items[index1]))
          return false;
        ++index1;
      }
      return true;
    }

    public void TrimExcess()
    {
      // Shrinks only when Count is under 90% of the capacity. Example: capacity 100 shrinks at
      // Count 89 but stays at Count 90 or more, and Count 0 resets it to the shared empty array.
      int num = (int) ((double) this._items.Length * 0.9);
      if (this._size >= num)
        return;
      this.Capacity = this._size;
    }

    /// <summary>
    /// The wrapper shares this list's storage rather than copying it.
    /// </summary>
    public ReadOnlyStructList<T> AsReadOnly() => new ReadOnlyStructList<T>(this);

    public void CopyTo(T[] array, int arrayIndex)
    {
      Array.Copy(this._items, 0, array, arrayIndex, this._size);
    }

    public void CopyTo(int index, T[] array, int arrayIndex, int count)
    {
      // Only the source side is checked here; a negative index or an undersized target is rejected
      // by Array.Copy.
      if (this._size - index < count)
        throw new ArgumentOutOfRangeException(nameof (count));
      Array.Copy(this._items, index, array, arrayIndex, count);
    }

    public T[] ToArray()
    {
      T[] objArray = new T[this._size];
      Array.Copy(this._items, 0, objArray, 0, this._size);
      return objArray;
    }

    private void EnsureCapacity(int min)
    {
      int length = this._items.Length;
      if (length >= min)
        return;
      uint num = (uint) length;
      // Doubles the current length, starting from 4 for an empty array, caps it at 2146435071,
      // then raises it to min if it is still short. Example: length 8 and Count 8, adding an array
      // of 20 needs 28, so 16 is raised to 28.
      uint newSize = num == 0U ? 4U : num << 1;
      if (newSize > 2146435071U)
        newSize = 2146435071U;
      int num1 = (int) newSize;
      if (num1 < min)
        num1 = min;
      T[] objArray = new T[num1];
      // Only live elements are copied; the new array's extra slots start at default.
      if (this._size > 0)
        Array.Copy(this._items, 0, objArray, 0, this._size);
      this._items = objArray;
    }

    /// <summary>
    /// Compares two positions by the elements stored there; Sort keeps items unchanged while it
    /// runs, so the lookups stay valid.
    /// </summary>
    private class InnerComparer1 : IComparer<int>
    {
      private T[] _items;
      private StructComparison<T> _comparison;

      internal InnerComparer1(T[] items, StructComparison<T> comparison)
      {
        this._items = items;
        this._comparison = comparison;
      }

      public int Compare(int x, int y) => this._comparison(this._items[x], this._items[y]);
    }

    private class InnerComparer2 : IComparer<int>
    {
      private T[] _items;
      private IStructComparer<T> _comparer;

      internal InnerComparer2(T[] items, IStructComparer<T> comparer)
      {
        this._items = items;
        this._comparer = comparer;
      }

      public int Compare(int x, int y) => this._comparer.Compare(this._items[x], this._items[y]);
    }
  }
}
