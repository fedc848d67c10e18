namespace C1.Win.Map
{
	/// <summary>
	/// Specifies the kind of a <see cref="VectorItem"/>.
	/// </summary>
	public enum VectorItemType
	{
		/// <summary>A <see cref="VectorPlacemark"/>.</summary>
		Placemark,
		/// <summary>A <see cref="VectorPolyline"/>.</summary>
		Polyline,
		/// <summary>A <see cref="VectorPolygon"/>.</summary>
		Polygon
	}
}
