// Stand-in for C1.Util.DX.DirectWrite.FontFace (DirectWrite, a Windows text API): a font face given by its font file bytes.
using System;

namespace C1.Util.DX.DirectWrite
{
	/// <summary>
	/// A font face: the bytes of one font file (TrueType or OpenType), which the renderer loads.
	/// </summary>
	public class FontFace : IDisposable
	{
		public FontFace(byte[] fontData)
		{
			FontData = fontData;
		}

		public byte[] FontData { get; private set; }

		public void Dispose()
		{
			FontData = null;
		}
	}
}
