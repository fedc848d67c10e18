using System;
using System.Collections.Generic;
using System.Globalization;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Collects the values of a range for an aggregate: count, sum, extremes and distinct values.
	/// Values that are not numbers count only for Count and CountDistinct.
	/// </summary>
	internal struct GridTally
	{
		private int _count;
		private int _countNumbers;
		private double _sum;
		private double _min;
		private double _max;
		private HashSet<object> _distinct;

		internal void Tally(AggregateEnum function, object value)
		{
			// Null, DBNull and empty strings are not counted at all, not even by Count.
			if (value == null || value is DBNull || (value is string && ((string)value).Length == 0))
				return;
			_count++;
			// For CountDistinct the value goes only into the set, so Sum, Min and Max stay
			// untouched.
			if (function == AggregateEnum.CountDistinct)
			{
				if (_distinct == null)
					_distinct = new HashSet<object>();
				_distinct.Add(value);
				return;
			}
			double d;
			// Numbers are converted with the invariant culture and strings are parsed with the
			// current culture. DateTime, bool, char and unparsable strings count only for Count.
			if (value is IConvertible && !(value is string) && !(value is DateTime) && !(value is bool) && !(value is char))
				d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			else if (!(value is string) || !double.TryParse((string)value, NumberStyles.Any, CultureInfo.CurrentCulture, out d))
				return;
			AddNumber(d);
		}

		internal void Tally(AggregateEnum function, double value)
		{
			_count++;
			AddNumber(value);
		}

		private void AddNumber(double d)
		{
			// The first number sets both extremes, so the zero defaults never win. For example, -5
			// and -2 give Min -5 and Max -2.
			if (_countNumbers == 0 || d < _min) _min = d;
			if (_countNumbers == 0 || d > _max) _max = d;
			_countNumbers++;
			_sum += d;
		}

		internal decimal Value(AggregateEnum function)
		{
			switch (function)
			{
				case AggregateEnum.Count: return _count;
				case AggregateEnum.CountDistinct: return _distinct != null ? _distinct.Count : 0;
				// A double outside decimal's range, or NaN, makes this cast throw.
				case AggregateEnum.Sum: return (decimal)_sum;
				// Divides by the numbers only. For example, "a", 2 and 4 give Count 3 but Average
				// 3.
				case AggregateEnum.Average: return _countNumbers > 0 ? (decimal)(_sum / _countNumbers) : 0;
				case AggregateEnum.Max: return (decimal)_max;
				case AggregateEnum.Min: return (decimal)_min;
				case AggregateEnum.Percent: return (decimal)_sum;
			}
			return 0;
		}
	}
}
