/*
 * Common image contract. ToGcBitmap sets disposeAfterUse to tell the caller whether it must
 * dispose the returned bitmap.
 */
using System;
using GrapeCity.Documents.Imaging;

namespace GrapeCity.Documents.Drawing
{
	interface IImage:IDisposable
	{
		bool Disposed { get; }

		int Width { get; }

		int Height { get; }

		float HorizontalResolution { get; }

		float VerticalResolution { get; }

		GcBitmap ToGcBitmap(out bool disposeAfterUse);
	}
}
