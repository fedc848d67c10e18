using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Describes one footer row: its caption and the aggregates it shows.
	/// </summary>
	public class FooterDescription
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FooterDescription"/> class.
		/// </summary>
		public FooterDescription()
		{
			Aggregates = new List<AggregateDefinition>();
			RowHeight = -1;
		}

		/// <summary>Gets or sets the caption shown in the row's first cell.</summary>
		[DefaultValue(null)]
		public string Caption { get; set; }

		/// <summary>Gets the aggregates of the row.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public List<AggregateDefinition> Aggregates { get; private set; }

		/// <summary>Gets or sets the height of the row (-1 for the default).</summary>
		[DefaultValue(-1)]
		public int RowHeight { get; set; }
	}
}
