using System.ComponentModel;

namespace C1.Win.Document.Util
{
	/// <summary>
	/// Provides text layout and resolution used for text measurements.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IC1TextMeasurementContext
	{
		C1TextLayout CreateTextLayout();

		C1TextLayout TextLayout { get; }

		/// <summary>
		/// Resolution is kept per axis: 2 inches across at a DpiX of 96 is 192 pixels, whatever
		/// DpiY is.
		/// </summary>
		double DpiX { get; }

		double DpiY { get; }
	}

	/// <summary>
	/// Represents an embedded font.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IEmbeddedFont
	{
		byte[] Data { get; }

		EmbeddedFontFormat Format { get; }
	}
}
