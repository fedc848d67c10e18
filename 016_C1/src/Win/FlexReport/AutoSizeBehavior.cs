using System;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// How a field's size follows its content.
	/// </summary>
	[Flags]
	public enum AutoSizeBehavior
	{
		/// <summary>The size stays.</summary>
		None = 0,
		/// <summary>The size grows to fit the content.</summary>
		Up = 1,
		/// <summary>The size shrinks to fit the content.</summary>
		Down = 2,
		/// <summary>The size fits the content.</summary>
		Both = Up | Down
	}
}
