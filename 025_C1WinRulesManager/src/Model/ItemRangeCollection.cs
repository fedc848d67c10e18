using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace C1.Win.RulesManager.Model
{
	/// <summary>
	/// Represents a strongly typed collection of <see cref="IItemRange"/> objects.
	/// </summary>
	public class ItemRangeCollection : BindingList<IItemRange>, IItemRangeCollection, ICloneable
	{
		/// <summary>
		/// Creates new instance of ItemRangeCollection class.
		/// </summary>
		public ItemRangeCollection() : base() { }

		/// <summary>
		/// Creates new instance of ItemRangeCollection class and clones its contents from given one.
		/// </summary>
		/// <param name="prototype">Collection to clone.</param>
		public ItemRangeCollection(ItemRangeCollection prototype)
		{
			// A null or empty prototype produces an empty collection. Each item is cloned, so the
			// two collections share no range objects.
			if (prototype == null || prototype.Count() == 0)
			{
				return;
			}

			foreach (var r in prototype)
			{
				Add((IItemRange)r.Clone());
			}
		}

		/// <summary>
		/// Adds the elements of the specified collection to the end of the <see cref="ItemRangeCollection"/>.
		/// </summary>
		/// <param name="ranges">The collection whose elements should be added to the end of the <see cref="ItemRangeCollection"/>. The collection itself cannot be null, but it can contain elements that are null.</param>
		public void AddRange(IEnumerable<IItemRange> ranges)
		{
			if (ranges == null || ranges.Count() == 0)
			{
				return;
			}
			foreach (var r in ranges)
			{
				Add(r);
			}
		}

		/// <summary>
		/// Sets the contents of item ranges using <see cref="ItemRangeCollection"/>  from given text representation.
		/// </summary>
		/// <param name="text">Text representation in following format "1:3;4:5;3;".</param>
		/// <returns>True if text correct and was successfully parsed; otherwise false.</returns>
		public bool SetRange(string text)
		{
			// Null or empty text clears the collection and still counts as success.
			if (string.IsNullOrEmpty(text))
			{
				Clear();
				return true;
			}

			// Parsed ranges are collected first, so a bad segment returns false and leaves the
			// existing contents untouched.
			var temp = new List<IItemRange>();
			var sp = text.Split(';');
			foreach (var s in sp)
			{
				// Empty segments, such as the one after a trailing ';', are skipped.
				if (string.IsNullOrEmpty(s))
				{
					continue;
				}
				// A segment with no ':' is taken as a field range.
				if (!s.Contains(':'))
				{
					var x = new FieldRange(s);
					if ((x.Fields == null || x.Fields.Count() == 0) || x.Fields.Contains(null))
					{
						return false;
					}
					temp.Add(x);
					continue;
				}
				// Exactly one ':' and no '[' gives a plain item range such as "1:3". Anything else
				// becomes a custom range with fields.
				if (!s.Contains('[') && s.Split(':').Length == 2)
				{
					var x = new ItemRange(s);
					if (x.FirstItem < 0 || x.LastItem < 0)
					{
						return false;
					}
					temp.Add(x);
					continue;
				}
				else
				{
					var x = new CustomItemRange(s);
					if ((x.Fields == null || x.Fields.Count() == 0) || x.Fields.Contains(null) || x.FirstItem < 0 || x.LastItem < 0)
					{
						return false;
					}
					temp.Add(x);


				}
			}
			Clear();
			AddRange(temp);
			return true;
		}

		/// <summary>
		/// Returns a string that represents <see cref="ItemRangeCollection"/> class.
		/// </summary>
		/// <returns>The text representation of <see cref="ItemRangeCollection"/>.</returns>
		public override string ToString()
		{
			if (Count == 0)
			{
				return string.Empty;
			}
			// Null entries are left out of the text form.
			return string.Join(";", this.Where(x => x != null).Select(x => x.ToString()));
		}

		/// <summary>
		/// Returns a copy of this collection.
		/// </summary>
		/// <returns>A new <see cref="ItemRangeCollection"/> that is a copy of this collection.</returns>
		public object Clone()
		{
			return new ItemRangeCollection(this);
		}
	}
}
