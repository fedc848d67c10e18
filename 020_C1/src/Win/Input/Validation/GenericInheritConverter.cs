using System.ComponentModel;

namespace C1.Win.Input.Validation
{
	/// <summary>
	/// Shows the validation settings objects expanded in a property grid.
	/// </summary>
	internal class GenericInheritConverter : ExpandableObjectConverter
	{
	}
}
