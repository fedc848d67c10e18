using System;
using System.Collections.ObjectModel;

namespace C1.Win.Input.Validation
{
	/// <summary>
	/// The intervals of a <see cref="PostValidation"/>; their bounds are kept in its item type.
	/// </summary>
	public class ValueIntervalCollection : Collection<ValueInterval>
	{
		private readonly IPostValidationHolder _holder;
		private Type _itemType;

		internal ValueIntervalCollection(IPostValidationHolder holder, Type itemType)
		{
			_holder = holder;
			_itemType = itemType;
		}

		/// <summary>Adds an interval with both bounds, included.</summary>
		public ValueInterval Add(object minValue, object maxValue)
		{
			var interval = new ValueInterval(minValue, maxValue);
			Add(interval);
			return interval;
		}

		/// <summary>The bounds are converted to the item type as the interval is added.</summary>
		protected override void InsertItem(int index, ValueInterval item)
		{
			Convert(item, _itemType);
			base.InsertItem(index, item);
		}

		/// <summary>
		/// Converts every bound to a new item type; a bound that can't be converted throws and leaves the
		/// collection in the old type.
		/// </summary>
		internal void SetNewItemType(Type itemType)
		{
			var copies = new ValueInterval[Count];
			for (int i = 0; i < Count; i++)
			{
				var copy = new ValueInterval { MinValue = this[i].MinValue, MaxValue = this[i].MaxValue };
				Convert(copy, itemType);
				copies[i] = copy;
			}
			for (int i = 0; i < Count; i++)
			{
				this[i].MinValue = copies[i].MinValue;
				this[i].MaxValue = copies[i].MaxValue;
			}
			_itemType = itemType;
		}

		private void Convert(ValueInterval interval, Type itemType)
		{
			var culture = _holder.CultureInfo;
			if (interval.MinValue != null && !Utils.Util.IsObjectDbNull(interval.MinValue))
				interval.MinValue = System.Convert.ChangeType(interval.MinValue, itemType, culture);
			if (interval.MaxValue != null && !Utils.Util.IsObjectDbNull(interval.MaxValue))
				interval.MaxValue = System.Convert.ChangeType(interval.MaxValue, itemType, culture);
		}
	}
}
