using System;
using System.ComponentModel;

namespace C1.Win.Input.Validation
{
	/// <summary>
	/// A range of values, each bound optional and inclusive or exclusive.
	/// </summary>
	public class ValueInterval
	{
		/// <summary>Initializes a new instance of the <see cref="ValueInterval"/> class.</summary>
		public ValueInterval()
		{
		}

		/// <summary>Initializes a new instance of the <see cref="ValueInterval"/> class with both bounds, included.</summary>
		public ValueInterval(object minValue, object maxValue)
		{
			MinValue = minValue;
			MaxValue = maxValue;
			UseMinValue = minValue != null;
			UseMaxValue = maxValue != null;
		}

		/// <summary>Gets or sets the lower bound.</summary>
		[TypeConverter(typeof(StringConverter))]
		public object MinValue { get; set; }

		/// <summary>Gets or sets the upper bound.</summary>
		[TypeConverter(typeof(StringConverter))]
		public object MaxValue { get; set; }

		/// <summary>Gets or sets a value indicating whether the lower bound is checked.</summary>
		[DefaultValue(false)]
		public bool UseMinValue { get; set; }

		/// <summary>Gets or sets a value indicating whether the upper bound is checked.</summary>
		[DefaultValue(false)]
		public bool UseMaxValue { get; set; }

		/// <summary>Gets or sets a value indicating whether the lower bound belongs to the interval.</summary>
		[DefaultValue(true)]
		public bool IncludeMin { get; set; } = true;

		/// <summary>Gets or sets a value indicating whether the upper bound belongs to the interval.</summary>
		[DefaultValue(true)]
		public bool IncludeMax { get; set; } = true;
	}
}
