namespace C1.Win.Document.Serialization
{
	/// <summary>
	/// Provides information about format version.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public interface IC1FormatVersionProvider
	{
		/// <summary>
		/// Return current readed version.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		C1FormatVersion GetFormatVersion();
	}
}
