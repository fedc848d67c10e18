using System;
using System.ComponentModel;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// An aggregate of a footer row: a function over a column, or an expression, and the caption it
	/// is shown with ({0} takes the value).
	/// </summary>
	public class AggregateDefinition
	{
		private string _caption = string.Empty;

		/// <summary>Gets or sets the name of the column the aggregate is computed on and shown in.</summary>
		[DefaultValue(null)]
		public string PropertyName { get; set; }

		/// <summary>Gets or sets the aggregate function; with None the expression gives the value.</summary>
		[DefaultValue(AggregateEnum.None)]
		public AggregateEnum Aggregate { get; set; }

		/// <summary>Gets or sets the expression of the value (used when the function is None).</summary>
		[DefaultValue(null)]
		public string Expression { get; set; }

		/// <summary>Gets or sets the caption; {0} takes the value, and without it the value follows the caption.</summary>
		[DefaultValue("")]
		public string Caption
		{
			get { return _caption; }
			set { _caption = value ?? string.Empty; }
		}
	}
}
