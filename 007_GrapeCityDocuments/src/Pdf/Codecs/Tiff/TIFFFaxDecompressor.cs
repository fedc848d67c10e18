using System;
using System.IO;
using BitMiracle.LibTiff.Classic;

namespace GrapeCity.Documents.Pdf.Codecs.Tiff
{
	/// <summary>
	/// Decodes CCITT fax data (modified Huffman, Group 3 or Group 4) into rows of 1-bit pixels,
	/// 1 for black, each row starting on a byte. The data is wrapped in a one-strip TIFF in memory
	/// and handed on to BitMiracle.LibTiff.NET.
	/// </summary>
	internal class TIFFFaxDecompressor
	{
		private int _fillOrder = 1;
		private int _compression = 3;
		private int _t4Options;
		private int _t6Options;

		/// <summary>
		/// The number of decoding errors of the last DecodeRaw call.
		/// </summary>
		public int fails;

		/// <param name="fillOrder">1: most significant bit first; 2: least significant first.</param>
		/// <param name="compression">2: modified Huffman; 3: Group 3 (T.4); 4: Group 4 (T.6).</param>
		/// <param name="t4Options">Bit 0: 2D coding; bit 2: rows padded to bytes (fill bits).</param>
		/// <param name="t6Options">The T.6 options.</param>
		public void SetOptions(int fillOrder, int compression, int t4Options, int t6Options)
		{
			_fillOrder = fillOrder;
			_compression = compression;
			_t4Options = t4Options;
			_t6Options = t6Options;
		}

		public void DecodeRaw(byte[] buffer, byte[] compData, int w, int h)
		{
			fails = 0;
			var errors = new ErrorCounter();
			var old = BitMiracle.LibTiff.Classic.Tiff.SetErrorHandler(errors);
			try
			{
				var ms = new MemoryStream();
				using (var tw = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("fax", "w", ms, new TiffStream()))
				{
					tw.SetField(TiffTag.IMAGEWIDTH, w);
					tw.SetField(TiffTag.IMAGELENGTH, h);
					tw.SetField(TiffTag.BITSPERSAMPLE, 1);
					tw.SetField(TiffTag.SAMPLESPERPIXEL, 1);
					tw.SetField(TiffTag.ROWSPERSTRIP, h);
					tw.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
					tw.SetField(TiffTag.FILLORDER, _fillOrder == 2 ? FillOrder.LSB2MSB : FillOrder.MSB2LSB);
					switch (_compression)
					{
						case 2:
							tw.SetField(TiffTag.COMPRESSION, Compression.CCITTRLE);
							break;
						case 4:
							tw.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
							tw.SetField(TiffTag.GROUP4OPTIONS, _t6Options);
							break;
						default:
							tw.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX3);
							tw.SetField(TiffTag.GROUP3OPTIONS, _t4Options);
							break;
					}
					tw.WriteRawStrip(0, compData, compData.Length);
					tw.WriteDirectory();
				}
				// Closing the writer closes its stream, so the written bytes are read from a copy.
				using (var tr = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("fax", "r", new MemoryStream(ms.ToArray()), new TiffStream()))
				{
					int stride = (w + 7) >> 3;
					var row = new byte[Math.Max(tr.ScanlineSize(), stride)];
					for (int y = 0; y < h; y++)
					{
						if (!tr.ReadScanline(row, y))
						{
							fails += h - y;
							break;
						}
						Buffer.BlockCopy(row, 0, buffer, y * stride, Math.Min(stride, buffer.Length - y * stride));
					}
				}
				fails += errors.Count;
			}
			finally
			{
				BitMiracle.LibTiff.Classic.Tiff.SetErrorHandler(old);
			}
		}

		private class ErrorCounter : TiffErrorHandler
		{
			public int Count;

			public override void ErrorHandler(BitMiracle.LibTiff.Classic.Tiff tif, string method, string format, params object[] args)
			{
				Count++;
			}

			public override void WarningHandler(BitMiracle.LibTiff.Classic.Tiff tif, string method, string format, params object[] args)
			{
			}
		}
	}
}
