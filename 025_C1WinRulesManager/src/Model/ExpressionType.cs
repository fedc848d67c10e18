namespace C1.Win.RulesManager.Model
{
	/// <summary>
	/// The kinds of condition <see cref="ExpressionParser"/> writes and reads.
	/// </summary>
	internal enum ExpressionType
	{
		/// <summary>Any other expression, kept as written.</summary>
		Formula,
		/// <summary>The field is null.</summary>
		NoData,
		/// <summary>The field is not null.</summary>
		HasData,
		/// <summary>The field contains a text.</summary>
		TextContains,
		/// <summary>The field does not contain a text.</summary>
		TextNotContains,
		/// <summary>The field starts with a text.</summary>
		TextStartsWith,
		/// <summary>The field ends with a text.</summary>
		TextEndsWith,
		/// <summary>The field is greater than a value.</summary>
		GreaterThan,
		/// <summary>The field is greater than or equal to a value.</summary>
		GreaterThanOrEqual,
		/// <summary>The field is less than a value.</summary>
		LessThan,
		/// <summary>The field is less than or equal to a value.</summary>
		LessThanOrEqual,
		/// <summary>The field equals a value.</summary>
		Equal,
		/// <summary>The field differs from a value.</summary>
		NotEqual,
		/// <summary>The field is between two values.</summary>
		InRange,
		/// <summary>The field is outside two values.</summary>
		NotInRange,
	}
}
