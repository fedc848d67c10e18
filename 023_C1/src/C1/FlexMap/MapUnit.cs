namespace C1.FlexMap
{
	/// <summary>
	/// A unit of length, with the standard units as static fields.
	/// </summary>
	public class MapUnit : IMapUnit
	{
		/// <summary>The millimeter.</summary>
		public static readonly MapUnit Millimeter = new MapUnit("Millimeter", "mm", 0.001);
		/// <summary>The centimeter.</summary>
		public static readonly MapUnit Centimeter = new MapUnit("Centimeter", "cm", 0.01);
		/// <summary>The decimeter.</summary>
		public static readonly MapUnit Decimeter = new MapUnit("Decimeter", "dm", 0.1);
		/// <summary>The meter.</summary>
		public static readonly MapUnit Meter = new MapUnit("Meter", "m", 1);
		/// <summary>The kilometer.</summary>
		public static readonly MapUnit Kilometer = new MapUnit("Kilometer", "km", 1000);
		/// <summary>The inch.</summary>
		public static readonly MapUnit Inch = new MapUnit("Inch", "in", 0.0254);
		/// <summary>The foot.</summary>
		public static readonly MapUnit Foot = new MapUnit("Foot", "ft", 0.3048);
		/// <summary>The yard.</summary>
		public static readonly MapUnit Yard = new MapUnit("Yard", "yd", 0.9144);
		/// <summary>The fathom.</summary>
		public static readonly MapUnit Fath = new MapUnit("Fath", "fath", 1.8288);
		/// <summary>The furlong.</summary>
		public static readonly MapUnit Furlong = new MapUnit("Furlong", "fur", 201.168);
		/// <summary>The mile.</summary>
		public static readonly MapUnit Mile = new MapUnit("Mile", "mi", 1609.344);

		/// <summary>
		/// Initializes a new unit.
		/// </summary>
		public MapUnit(string name, string abbreviation, double metersPerUnit)
		{
			Name = name;
			Abbreviation = abbreviation;
			MetersPerUnit = metersPerUnit;
		}

		/// <summary>Gets the name of the unit.</summary>
		public string Name { get; private set; }

		/// <summary>Gets the short form of the name.</summary>
		public string Abbreviation { get; private set; }

		/// <summary>Gets the length of the unit in meters.</summary>
		public double MetersPerUnit { get; private set; }
	}
}
