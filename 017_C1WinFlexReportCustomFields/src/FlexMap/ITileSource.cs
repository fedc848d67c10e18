namespace C1.FlexMap
{
	/// <summary>
	/// A source of map tiles: for a zoom level and tile column and row, the tile's address or image.
	/// </summary>
	public interface ITileSource
	{
		/// <summary>
		/// Gives the tile at <paramref name="level"/>, column <paramref name="x"/> and row <paramref name="y"/>:
		/// its image, or null and the uri to load it from.
		/// </summary>
		void GetTile(int level, int x, int y, out string uri, out object image);

		int TileWidth { get; }

		int TileHeight { get; }
	}
}
