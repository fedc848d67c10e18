using System.ComponentModel;

namespace C1.Win.Document
{
	/// <summary>
	/// Serializable object that implements image align interface.
	/// <br/>
	/// NOTE: class that implements this interface should have no constructor except default one.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IImageAlign
	{
		#region ** Align

		/// <summary>
		/// Horizontal align of the image. Applies only when no <see cref="StretchHorz"/> is set.
		/// </summary>
		ImageAlignHorzEnum AlignHorz { get; set; }

		/// <summary>
		/// Vertical align of the image. Applies only when no <see cref="StretchVert"/> is set.
		/// </summary>
		ImageAlignVertEnum AlignVert { get; set; }

		/// <summary>
		/// If true, stretches image horizontally so that it fills all space from left to right padding borders.
		/// </summary>
		bool StretchHorz { get; set; }

		/// <summary>
		/// If true, stretches image vertically so that it fills all space from top to bottom padding borders.
		/// </summary>
		bool StretchVert { get; set; }

		/// <summary>
		/// When either <see cref="StretchHorz"/> or <see cref="StretchVert"/> is set, touch only one side of them
		/// so that other side is resized in proportion to first one.
		/// </summary>
		bool KeepAspectRatio { get; set; }
		#endregion

		#region ** Tile

		/// <summary>
		/// If true, background image is repeated horizontally along whole width.
		/// </summary>
		bool TileHorz { get; set; }

		/// <summary>
		/// If true, background image is repeated vertically along whole height.
		/// </summary>
		bool TileVert { get; set; }

		/// <summary>
		/// Image in table's cell is sized so that tiles fit well within the cell
		/// and repeats exactly <see cref="TileHorz"/>(TileVert) times into the cell width (height).
		/// Tile size is defined as ((cell width - (2 * tile spacing)) / TileCountX) -
		/// horizontal spacing between tiles and (cell height - (2 * tile spacing)) / TileCountY
		/// vertical spacing between tiles, TileCountX - number of columns, TileCountY -number of rows.
		/// If this option is set, first tile it not cut but placed
		/// according to Align horizontally and vertically.
		/// Image is kept to it's aspect ratio.
		/// TileHorz and TileVert must be true too.
		/// </summary>
		bool BestFit { get; set; }
		#endregion
	}
}
