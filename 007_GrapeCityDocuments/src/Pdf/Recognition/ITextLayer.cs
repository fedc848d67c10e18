using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Recognition
{
	/// <summary>
	/// A text layer's rotation angle, with Cos and Sin values beside it.
	/// </summary>
	internal interface ITextLayer
	{
		float RotationAngle { get; }

		float Cos { get; }

		float Sin { get; }
	}
}
