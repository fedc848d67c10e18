using System;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Filters
{
	/// <summary>
	/// Undoes the predictor of Flate and LZW data (PDF 1.7, 7.4.4.4): the TIFF predictor 2 and the
	/// PNG predictors (10 to 15, each row starting with its filter type byte).
	/// </summary>
	internal static class Predictor
	{
		public static byte[] Decode(byte[] data, IPdfDictHolder decodeParms)
		{
			int predictor = decodeParms.GetInt("Predictor", 1);
			// A missing Predictor or 1 means no prediction. The same array is returned, not a
			// copy.
			if (predictor < 2)
				return data;
			int colors = Math.Max(1, decodeParms.GetInt("Colors", 1));
			int bpc = Math.Max(1, decodeParms.GetInt("BitsPerComponent", 8));
			int columns = Math.Max(1, decodeParms.GetInt("Columns", 1));
			// bpp is bytes per whole pixel, at least 1. Three colours at 8 bits give 3, and one
			// colour at 1 bit gives 1.
			int bpp = Math.Max(1, (colors * bpc + 7) / 8);
			// Example: 3 colours, 8 bits, 100 columns give 300 bytes.
			int rowLength = (colors * bpc * columns + 7) / 8;
			if (predictor == 2)
				return DecodeTiff(data, rowLength, bpp, bpc);
			// Any value above 2 takes this path. Each row's own type byte picks the filter.
			return DecodePng(data, rowLength, bpp);
		}

		private static byte[] DecodeTiff(byte[] data, int rowLength, int bpp, int bpc)
		{
			var res = (byte[])data.Clone();
			// Only 8-bit samples are undone. Other depths come back as an unchanged copy.
			if (bpc != 8)
				return res;
			// A trailing partial row is left as it is.
			for (int row = 0; row + rowLength <= res.Length; row += rowLength)
			{
				for (int i = bpp; i < rowLength; i++)
					res[row + i] = (byte)(res[row + i] + res[row + i - bpp]);
			}
			return res;
		}

		private static byte[] DecodePng(byte[] data, int rowLength, int bpp)
		{
			// Each row is rowLength + 1 bytes. Example: rowLength 300 with 607 bytes gives 2 rows,
			// and the leftover 5 bytes are dropped.
			int rows = data.Length / (rowLength + 1);
			var res = new byte[rows * rowLength];
			// prev starts as zeros, so Up and UpLeft see 0 on the first row.
			var prev = new byte[rowLength];
			for (int r = 0; r < rows; r++)
			{
				int src = r * (rowLength + 1);
				int type = data[src++];
				int dst = r * rowLength;
				for (int i = 0; i < rowLength; i++)
				{
					int raw = data[src + i];
					int left = i >= bpp ? res[dst + i - bpp] : 0;
					int up = prev[i];
					int upLeft = i >= bpp ? prev[i - bpp] : 0;
					int v;
					switch (type)
					{
						case 1: v = raw + left; break;
						case 2: v = raw + up; break;
						// The sum is taken in int, so it cannot wrap before the division.
						case 3: v = raw + (left + up) / 2; break;
						case 4: v = raw + Paeth(left, up, upLeft); break;
						// Type 0 and unknown types pass the byte through.
						default: v = raw; break;
					}
					// The cast wraps the sum modulo 256.
					res[dst + i] = (byte)v;
				}
				Array.Copy(res, dst, prev, 0, rowLength);
			}
			return res;
		}

		private static int Paeth(int a, int b, int c)
		{
			int p = a + b - c;
			int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			// Ties prefer a, then b, then c.
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}
	}
}
