namespace GrapeCity.Documents.Imaging.Localization
{
	/// <summary>
	/// The messages of the imaging part's exceptions.
	/// </summary>
	internal static class Strings
	{
		/// <summary>
		/// The messages are fixed English text returned by properties, so each read gives the same
		/// string, and callers use them as the text of the exceptions they throw.
		/// </summary>
		internal static string CubicBezierRequires3Points => "A cubic Bezier segment requires 3 points.";

		internal static string FigureAlreadyStarted => "A figure is already started.";

		internal static string FreeFormHasNoPoints => "The free-form polygon has no points.";

		internal static string ImageRequired => "An image is required.";

		internal static string NoTargetFigure => "No figure is started.";

		internal static string PremultipliedNotSupported => "Premultiplied alpha is not supported here.";

		internal static string QuadraticBezierRequires2Points => "A quadratic Bezier segment requires 2 points.";

		internal static string ZeroImageSize => "The image width and height must be greater than zero.";

		internal static string ZeroSourceImageSize => "The source image width and height must be greater than zero.";
	}
}
