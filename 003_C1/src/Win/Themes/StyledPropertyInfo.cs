using System;

namespace C1.Win.Themes
{
	/// <summary>
	/// Names one property a <see cref="BaseStyle"/> keeps, with its type. A property whose type is itself a
	/// <see cref="BaseStyle"/> holds a nested style that is copied, not replaced.
	/// </summary>
	public class StyledPropertyInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StyledPropertyInfo"/> class.
		/// </summary>
		public StyledPropertyInfo(string name, Type propertyType)
		{
			Name = name;
			PropertyType = propertyType;
		}

		/// <summary>Gets the property name.</summary>
		public string Name { get; }

		/// <summary>Gets the property type.</summary>
		public Type PropertyType { get; }
	}
}
