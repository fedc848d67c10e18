/*
 * Native image that reports its pixel size and must be disposed to release its resources.
 */
using System;
using System.ComponentModel;
using C1.Win.Interop;

namespace C1.Win.Document.Util
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface INativeImage : IDisposable
	{
		Size GetSize();
	}
}
