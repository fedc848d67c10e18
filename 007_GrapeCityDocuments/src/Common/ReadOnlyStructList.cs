/*
 * Wraps a StructList and exposes only its reading members, forwarding each call to the wrapped
 * list without copying it. The wrapper shares the list's storage, so later additions or removals
 * on the list show through it. The ref indexer still lets callers overwrite elements in place.
 */
using System;

namespace GrapeCity.Documents.Common
{
  internal class ReadOnlyStructList<T> where T : struct
  {
    private StructList<T> _list;

    public ReadOnlyStructList(StructList<T> list)
    {
      // A null list is rejected here because every member dereferences the wrapped list without
      // its own check.
      if (list == null)
        throw new ArgumentNullException(nameof (list));
      this._list = list;
    }

    /// <summary>
    /// Returns a reference into the list's current backing array; if the list later grows, that
    /// reference still points at the old array.
    /// </summary>
    public ref T this[int index] => ref this._list[index];

    public int Count => this._list.Count;

    public object SyncRoot => this._list.SyncRoot;

    public int BinarySearch(int index, int count, in T item, StructComparison<T> comparison)
    {
      return this._list.BinarySearch(index, count, in item, comparison);
    }

    public int BinarySearch(int index, int count, in T item, IStructComparer<T> comparer)
    {
      return this._list.BinarySearch(index, count, in item, comparer);
    }

    public void ForEach(StructAction<T> action) => this._list.ForEach(action);

    public StructList<TOutput> ConvertAll<TOutput>(StructConverter<T, TOutput> converter) where TOutput : struct
    {
      return this._list.ConvertAll<TOutput>(converter);
    }

    /// <summary>
    /// GetRange, FindAll, ConvertAll and ToArray build new storage, so their results are
    /// independent of both this wrapper and the wrapped list.
    /// </summary>
    public StructList<T> GetRange(int index, int count) => this._list.GetRange(index, count);

    public bool Exists(StructPredicate<T> match) => this.FindIndex(match) != -1;

    public int CountAll(StructPredicate<T> match) => this._list.CountAll(match);

    public StructList<T> FindAll(StructPredicate<T> match) => this._list.FindAll(match);

    public int FindIndex(StructPredicate<T> match) => this._list.FindIndex(match);

    public int FindIndex(int startIndex, StructPredicate<T> match)
    {
      return this._list.FindIndex(startIndex, match);
    }

    public int FindIndex(int startIndex, int count, StructPredicate<T> match)
    {
      return this._list.FindIndex(startIndex, count, match);
    }

    public int FindLastIndex(StructPredicate<T> match) => this._list.FindLastIndex(match);

    public int FindLastIndex(int startIndex, StructPredicate<T> match)
    {
      return this._list.FindLastIndex(startIndex, match);
    }

    public int FindLastIndex(int startIndex, int count, StructPredicate<T> match)
    {
      return this._list.FindLastIndex(startIndex, count, match);
    }

    public bool TrueForAll(StructPredicate<T> match) => this._list.TrueForAll(match);

    public void CopyTo(T[] array, int arrayIndex) => this._list.CopyTo(array, arrayIndex);

    public void CopyTo(int index, T[] array, int arrayIndex, int count)
    {
      this._list.CopyTo(index, array, arrayIndex, count);
    }

    public T[] ToArray() => this._list.ToArray();
  }
}
