using System;
using System.IO;
using BitMiracle.LibJpeg.Classic;

namespace GrapeCity.Documents.Imaging.SixLabors.PdfJsPort.Components
{
	/// <summary>
	/// Decodes a baseline or progressive JPEG stream into its raw components (no colour conversion:
	/// YCbCr and YCCK data come back as stored, for the caller to convert). The decoding is handed
	/// on to BitMiracle.LibJpeg.NET.
	/// </summary>
	internal class PdfJsJpegDecoderCore : IDisposable
	{
		private const int c_App14 = 0xEE;
		private jpeg_decompress_struct _cinfo = new jpeg_decompress_struct();

		/// <param name="ignoreMetadata">Kept for the callers; metadata other than the Adobe marker is not read.</param>
		public PdfJsJpegDecoderCore(bool ignoreMetadata)
		{
		}

		/// <summary>
		/// True when the stream has an Adobe (APP14) marker.
		/// </summary>
		public bool IsAdobe => Adobe != null;

		public AdobeMarker Adobe { get; private set; }

		/// <summary>
		/// Decodes the image; the pixel area holds width × height pixels of the stream's components
		/// (rows past the image's own size repeat its last row, columns are cut or padded).
		/// </summary>
		public JpegPixelArea Decode(Stream stream, int width, int height, out bool progressive)
		{
			_cinfo.jpeg_stdio_src(stream);
			_cinfo.jpeg_save_markers(c_App14, 0xFFFF);
			_cinfo.jpeg_read_header(true);
			foreach (var m in _cinfo.Marker_list)
			{
				var d = m.Data;
				if (m.Marker == c_App14 && d.Length >= 12 && d[0] == 'A' && d[1] == 'd' && d[2] == 'o' && d[3] == 'b' && d[4] == 'e')
					Adobe = new AdobeMarker(d[11]);
			}
			progressive = _cinfo.jpeg_has_multiple_scans();
			_cinfo.Out_color_space = _cinfo.Jpeg_color_space;
			_cinfo.jpeg_start_decompress();
			int n = _cinfo.Output_components;
			int srcWidth = _cinfo.Output_width;
			var area = new JpegPixelArea(width, height, n);
			var row = new byte[1][] { new byte[srcWidth * n] };
			int y = 0;
			while (_cinfo.Output_scanline < _cinfo.Output_height)
			{
				_cinfo.jpeg_read_scanlines(row, 1);
				if (y < height)
					area.SetRow(y++, row[0], srcWidth);
			}
			for (; y < height && y > 0; y++)
				area.CopyRow(y - 1, y);
			_cinfo.jpeg_finish_decompress();
			return area;
		}

		public void Dispose()
		{
			_cinfo?.jpeg_destroy();
			_cinfo = null;
		}
	}

	/// <summary>
	/// The transform flag of the Adobe marker: 0 unknown (RGB or CMYK), 1 YCbCr, 2 YCCK.
	/// </summary>
	internal class AdobeMarker
	{
		public AdobeMarker(byte colorTransform)
		{
			ColorTransform = colorTransform;
		}

		public byte ColorTransform { get; }
	}

	/// <summary>
	/// Decoded pixels, the components of each pixel side by side, row after row.
	/// </summary>
	internal class JpegPixelArea
	{
		private readonly byte[] _data;
		private readonly int _stride;

		public JpegPixelArea(int width, int height, int numberOfComponents)
		{
			Width = width;
			Height = height;
			NumberOfComponents = numberOfComponents;
			_stride = width * numberOfComponents;
			_data = new byte[checked(_stride * height)];
		}

		public int Width { get; }

		public int Height { get; }

		public int NumberOfComponents { get; }

		/// <summary>
		/// Gives the buffer and the offset where row y starts.
		/// </summary>
		public void GetRow(int y, out byte[] buffer, out int offset)
		{
			buffer = _data;
			offset = y * _stride;
		}

		internal void SetRow(int y, byte[] row, int rowWidth)
		{
			Buffer.BlockCopy(row, 0, _data, y * _stride, Math.Min(_stride, rowWidth * NumberOfComponents));
		}

		internal void CopyRow(int from, int to)
		{
			Buffer.BlockCopy(_data, from * _stride, _data, to * _stride, _stride);
		}
	}
}
