namespace C1.ExpressionEditor.Engine
{
	/// <summary>
	/// The kinds of the items an expression is made of: fields, constants, operators and the
	/// function categories.
	/// </summary>
	public enum ItemType
	{
		/// <summary>A field of the data source, written in brackets.</summary>
		Field,
		/// <summary>A constant such as true, false or null.</summary>
		Constant,
		/// <summary>An operator.</summary>
		Operator,
		/// <summary>A function over all rows of the data source.</summary>
		AggregateFuncs,
		/// <summary>A text function.</summary>
		TextFuncs,
		/// <summary>A date and time function.</summary>
		DateTimeFuncs,
		/// <summary>A logical function.</summary>
		LogicalFuncs,
		/// <summary>A math function.</summary>
		MathFuncs,
		/// <summary>A conversion function.</summary>
		ConvertFuncs
	}
}
