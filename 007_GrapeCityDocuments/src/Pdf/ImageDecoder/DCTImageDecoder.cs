/*
 * Decodes JPEG (DCT-compressed) PDF image streams into either a grayscale soft mask or an ARGB
 * bitmap. Both paths accept only 8 bits per component. Each decodes the whole stream into a
 * component area, checks that its component count matches the expected color space, and then walks
 * it row by row. DecodeInt picks a pixel loop by component count: one component goes straight to
 * the color space, three may be converted from YCbCr to RGB, and four from YCCK to CMYK. The
 * ColorTransform decode parameter and any Adobe marker in the stream decide that conversion. In
 * each pixel a soft mask wins over an image mask, which wins over a color-key mask, before
 * ordinary color decoding.
 */
using System;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Imaging.SixLabors.PdfJsPort;
using GrapeCity.Documents.Imaging.SixLabors.PdfJsPort.Components;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.ImageDecoder
{
	// DCTFilter(type = 'DCT'):
	// Decodes data encoded in a baseline or progressive JPEG stream.
	// based on https://github.com/mozilla-mobile/pdf.js/blob/version/1.9.426/src/core/jpg.js

	internal class DCTImageDecoder : ImageDecoder
	{
		/// <summary>
		/// Shared instance that GetDecoder returns for DCTDecode streams; the class has no instance
		/// fields, so one object serves every call.
		/// </summary>
		public static readonly DCTImageDecoder Instance = new DCTImageDecoder();

		/// <summary>
		/// Values of the Adobe marker's transform byte, compared with decoder.Adobe.ColorTransform:
		/// 1 selects YCbCr to RGB for three components and 2 selects YCCK to CMYK for four.
		/// </summary>
		private const byte c_AdobeColorTransformUnknown = 0;
		private const byte c_AdobeColorTransformYCbCr = 1;
		private const byte c_AdobeColorTransformYCCK = 2;

		/// <summary>
		/// Decodes the JPEG as a one-component alpha plane: width*height bytes in row order, read
		/// back by SoftMask.GetAlpha as Data[y * Width + x].
		/// </summary>
		protected override SoftMask DecodeSoftMask(PdfDocument doc, IPdfImageDef pid, IPdfStream stream, int width, int height)
		{
			int n = DeviceGray.Instance.ColorComponentCount;

			int bitsPerComponent = pid.BitsPerComponent;

			// Each decoded sample is read as one byte from the area, so only 8 bits per component
			// can be handled; a value such as 16 throws.
			if (bitsPerComponent != 0x8)
			{
				throw new Exception(String.Format(Strings.ImageDecoder_UnsupportedBitsPerComponent, bitsPerComponent));
			}

			// The decode array is built for DeviceGray, so it has a single Dmin/Koef pair; for
			// example Decode [1 0] gives Dmin 1 and Koef (0 - 1) / 255.
			var decodeArray = GetDecodeArray(pid.Decode, DeviceGray.Instance, bitsPerComponent);

			using (var decoder = new PdfJsJpegDecoderCore(false))
			{

				var area = decoder.Decode(stream.Stream, width, height, out var _);

				// A soft mask must be single-component, so a color JPEG used as a soft mask throws
				// instead of being reduced to gray.
				if (area.NumberOfComponents != n)
				{
					throw new Exception(String.Format(Strings.ImageDecoder_DCTFilterColorComponentCountMismatch, area.NumberOfComponents, n));
				}

				// The checked product turns sizes such as 70000 x 70000, which overflow int, into
				// an OverflowException instead of a wrongly sized buffer.
				byte[] data = new byte[checked(width * height)];

				for (int y = 0, p = 0; y < height; y++)
				{
					// GetRow returns a buffer and the start of row y inside it; with one
					// component, column x is at offset + x.
					area.GetRow(y, out byte[] buffer, out int offset);
					for (int x = 0; x < width; x++)
					{
						data[p++] = DeviceGray.Instance.DecodeSoftMaskColor(buffer[x + offset], decodeArray);
					}
				}

				// Matte is left unset here; Decode assigns it after this call returns.
				return new SoftMask(data, width);
			}
		}

		/// <summary>
		/// maskColorsAreUsed ends true only if at least one pixel was painted with maskedColor by
		/// the image mask or the color-key mask; currentUnmaskedColor is not read here.
		/// </summary>
		protected override GcBitmap DecodeInt(PdfDocument doc, IPdfImageDef pid, IPdfStream stream,
		                                      System.Drawing.Color currentUnmaskedColor, System.Drawing.Color maskedColor,
		                                      Mask imageMask, int width, int height, SoftMask softMask, out bool maskColorsAreUsed)
		{
			var colorSpace = pid.ColorSpace;

			if (colorSpace == null)
			{
				throw new Exception(Strings.ImageDecoder_ColorSpaceNotSpecified);
			}

			// n is used both to validate the color-key mask and to check the JPEG's component
			// count.
			int n = colorSpace.ColorComponentCount;
			if (n <= 0)
			{
				throw new Exception(String.Format(Strings.ImageDecoder_ColorSpaceCanNotBeUsedWithImages, colorSpace.GetType().Name));
			}

			int bitsPerComponent = pid.BitsPerComponent;

			if (bitsPerComponent != 0x8)
			{
				throw new Exception(String.Format(Strings.ImageDecoder_UnsupportedBitsPerComponent, bitsPerComponent));
			}

			//  байт-маска для определения стирающих цветов.
			// 1. стирающие компоненты собраны в первые n цветовых компонентов
			// 2. компоненты идут подряд: [min0, max0, min1, max1, ...]
			var mask = pid.Mask as ColorMask;

			// A color-key mask whose item count differs from n is dropped, so pixels are never
			// compared against a key of the wrong length.
			if (mask != null && mask.Items.Count != n)
			{
				mask = null;
			}

			maskColorsAreUsed = false;

			// Casting ToArgb to uint gives the 0xAARRGGBB value stored in the bitmap; opaque red
			// becomes 0xFFFF0000.
			uint maskedColorArgb = (uint)maskedColor.ToArgb();

			// Null when the parameter is absent; the component-count branches below then default
			// it to 1 for three components and 0 for four.
			int? colorTransform = stream.DecodeParams?.GetInt("ColorTransform", null);

			var decodeArray = GetDecodeArray(pid.Decode, colorSpace, bitsPerComponent);

			using (var decoder = new PdfJsJpegDecoderCore(false))
			{

				var area = decoder.Decode(stream.Stream, width, height, out var _);

				if (area.NumberOfComponents != n)
				{
					throw new Exception(String.Format(Strings.ImageDecoder_DCTFilterColorComponentCountMismatch, area.NumberOfComponents, n));
				}

				// The bitmap belongs to this method until it is returned; the catch below disposes
				// it if decoding fails.
				var bitmap = PdfUtil.CreateBitmap(width, height, false);

				try
				{
					// Scratch buffer with one slot per component, overwritten for every pixel and
					// handed to both TryDecodeColor and IsMasked.
					var colorComponents = new int[n];
					// After the count check above this equals n, so color spaces with 2 or more
					// than 4 components reach the default case and throw.
					switch (area.NumberOfComponents)
					{
						case 1:
							for (int y = 0; y < height; y++)
							{
								area.GetRow(y, out byte[] pixelLine, out int offset);

								for (int x = 0; x < width; x++)
								{
									uint color;

									if (softMask != null)
									{
										colorComponents[0] = pixelLine[x + offset];
										// When a soft mask exists its per-pixel alpha and matte
										// are used, and neither the image mask nor the color key
										// is consulted.
										colorSpace.TryDecodeColor(colorComponents, decodeArray, softMask.Matte, softMask.GetAlpha(x, y), out color);
									}
									else if (imageMask?.IsMasked(x, y) == true)
									{
										// A pixel hidden by the image mask is painted with
										// maskedColor and is not decoded at all.
										color = maskedColorArgb;
										maskColorsAreUsed = true;
									}
									else
									{
										colorComponents[0] = pixelLine[x + offset];
										if (mask?.IsMasked(colorComponents) == true)
										{
											color = maskedColorArgb;
											maskColorsAreUsed = true;
										}
										else
										{
											// A null matte and alpha 255 produce an opaque pixel.
											colorSpace.TryDecodeColor(colorComponents, decodeArray, null, 255, out color);
										}
									}

									bitmap[x, y] = color;
								}
							}
							break;
						case 3:
						{
							// A missing ColorTransform counts as 1 for three-component images.
							if (colorTransform == null)
							{
								colorTransform = 1;
							}

							// Because && binds tighter than ||, this reads as (transform 1 and no
							// Adobe marker) or (Adobe marker saying YCbCr). With no marker and no
							// parameter, the pixels are converted. With an Adobe marker whose
							// transform is 0, the samples stay raw even if the parameter is 1.
							if (colorTransform == 1 && !decoder.IsAdobe || (decoder.IsAdobe && decoder.Adobe.ColorTransform == c_AdobeColorTransformYCbCr))
							{
								// convert YCbCr to RGB
								for (int y = 0; y < height; y++)
								{
									area.GetRow(y, out byte[] pixelLine, out int offset);

									// p walks three bytes per pixel within the row and restarts at
									// 0 on every row.
									for (int x = 0, p = 0; x < width; x++)
									{
										uint color;

										if (softMask != null)
										{
											byte Y = pixelLine[offset + p++];
											byte cb = pixelLine[offset + p++];
											byte cr = pixelLine[offset + p++];

											// The color-key mask and the color space both see the
											// converted RGB values, not the raw Y, Cb and Cr.
											GrapeCity.Documents.Imaging.SixLabors.PdfJsPort.Components.PdfJsYCbCrToRgbTables.YCbCr_to_RGB(Y, cb, cr, out var r, out var g, out var b);

											colorComponents[0] = r;
											colorComponents[1] = g;
											colorComponents[2] = b;
											colorSpace.TryDecodeColor(colorComponents, decodeArray, softMask.Matte, softMask.GetAlpha(x, y), out color);
										}
										else if (imageMask?.IsMasked(x, y) == true)
										{
											color = maskedColorArgb;
											maskColorsAreUsed = true;
											// Skipping the three bytes keeps p on the next pixel;
											// without it every later pixel in the row would read
											// shifted channels.
											p += 3;
										}
										else
										{
											byte Y = pixelLine[offset + p++];
											byte cb = pixelLine[offset + p++];
											byte cr = pixelLine[offset + p++];

											GrapeCity.Documents.Imaging.SixLabors.PdfJsPort.Components.PdfJsYCbCrToRgbTables.YCbCr_to_RGB(Y, cb, cr, out var r, out var g, out var b);

											colorComponents[0] = r;
											colorComponents[1] = g;
											colorComponents[2] = b;
											if (mask?.IsMasked(colorComponents) == true)
											{
												color = maskedColorArgb;
												maskColorsAreUsed = true;
											}
											else
											{
												colorSpace.TryDecodeColor(colorComponents, decodeArray, null, 255, out color);
											}
										}

										bitmap[x, y] = color;
									}
								}
							}
							else
							{
								// No conversion: the three samples are passed on in their stored
								// order.
								for (int y = 0; y < height; y++)
								{
									area.GetRow(y, out var pixelLine, out int offset);

									for (int x = 0, p = 0; x < width; x++)
									{
										uint color;

										if (softMask != null)
										{
											byte r = pixelLine[offset + p++];
											byte g = pixelLine[offset + p++];
											byte b = pixelLine[offset + p++];

											colorComponents[0] = r;
											colorComponents[1] = g;
											colorComponents[2] = b;
											colorSpace.TryDecodeColor(colorComponents, decodeArray, softMask.Matte, softMask.GetAlpha(x, y), out color);
										}
										else if (imageMask?.IsMasked(x, y) == true)
										{
											color = maskedColorArgb;
											maskColorsAreUsed = true;
											// Keeps p aligned with the next pixel's three samples.
											p += 3;
										}
										else
										{
											byte r = pixelLine[offset + p++];
											byte g = pixelLine[offset + p++];
											byte b = pixelLine[offset + p++];
											colorComponents[0] = r;
											colorComponents[1] = g;
											colorComponents[2] = b;
											if (mask?.IsMasked(colorComponents) == true)
											{
												color = maskedColorArgb;
												maskColorsAreUsed = true;
											}
											else
											{
												colorSpace.TryDecodeColor(colorComponents, decodeArray, null, 255, out color);
											}
										}

										bitmap[x, y] = color;
									}
								}
							}
						}
							break;
						case 4:
						{
							if (colorTransform == null)
							{
								// A missing ColorTransform counts as 0 for four components, so
								// conversion then happens only when an Adobe marker says YCCK.
								colorTransform = 0;
							}

							// Unlike the three-component test, ColorTransform 1 forces conversion
							// even when an Adobe marker is present. An Adobe transform of 2 forces
							// it even when the parameter is 0.
							if (colorTransform == 1 || (decoder.IsAdobe && decoder.Adobe.ColorTransform == c_AdobeColorTransformYCCK))
							{
								// convert YCCK to CMYK
								for (int y = 0; y < height; y++)
								{
									area.GetRow(y, out var pixelLine, out int offset);

									for (int x = 0, p = 0; x < width; x++)
									{
										uint color;

										if (softMask != null)
										{
											byte Y = pixelLine[offset + p++];
											byte cb = pixelLine[offset + p++];
											byte cr = pixelLine[offset + p++];
											byte k = pixelLine[offset + p++];

											// Only the first three samples are converted; K passes
											// through unchanged into slot 3.
											GrapeCity.Documents.Imaging.SixLabors.PdfJsPort.Components.PdfJsYCbCrToRgbTables.YccK_to_CMYK(Y, cb, cr, k, out var vc, out var vm, out var vy);

											colorComponents[0] = vc;
											colorComponents[1] = vm;
											colorComponents[2] = vy;
											colorComponents[3] = k;
											colorSpace.TryDecodeColor(colorComponents, decodeArray, softMask.Matte, softMask.GetAlpha(x, y), out color);
										}
										else if (imageMask?.IsMasked(x, y) == true)
										{
											color = maskedColorArgb;
											maskColorsAreUsed = true;
											// Skips all four samples of the masked pixel to keep p
											// aligned.
											p += 4;
										}
										else
										{
											byte Y = pixelLine[offset + p++];
											byte cb = pixelLine[offset + p++];
											byte cr = pixelLine[offset + p++];
											byte k = pixelLine[offset + p++];
											GrapeCity.Documents.Imaging.SixLabors.PdfJsPort.Components.PdfJsYCbCrToRgbTables.YccK_to_CMYK(Y, cb, cr, k, out var vc, out var vm, out var vy);
											colorComponents[0] = vc;
											colorComponents[1] = vm;
											colorComponents[2] = vy;
											colorComponents[3] = k;
											if (mask?.IsMasked(colorComponents) == true)
											{
												color = maskedColorArgb;
												maskColorsAreUsed = true;
											}
											else
											{
												colorSpace.TryDecodeColor(colorComponents, decodeArray, null, 255, out color);
											}
										}

										bitmap[x, y] = color;
									}
								}
							}
							else
							{
								// No conversion: the four bytes are taken as C, M, Y and K in
								// stored order.
								for (int y = 0; y < height; y++)
								{
									area.GetRow(y, out var pixelLine, out int offset);

									for (int x = 0, p = 0; x < width; x++)
									{
										uint color;

										if (softMask != null)
										{
											byte c = pixelLine[offset + p++];
											byte m = pixelLine[offset + p++];
											byte yellow = pixelLine[offset + p++];
											byte k = pixelLine[offset + p++];

											colorComponents[0] = c;
											colorComponents[1] = m;
											colorComponents[2] = yellow;
											colorComponents[3] = k;
											colorSpace.TryDecodeColor(colorComponents, decodeArray, softMask.Matte, softMask.GetAlpha(x, y), out color);
										}
										else if (imageMask?.IsMasked(x, y) == true)
										{
											color = maskedColorArgb;
											maskColorsAreUsed = true;
											// Keeps p aligned with the next pixel's four samples.
											p += 4;
										}
										else
										{
											byte c = pixelLine[offset + p++];
											byte m = pixelLine[offset + p++];
											byte yellow = pixelLine[offset + p++];
											byte k = pixelLine[offset + p++];
											colorComponents[0] = c;
											colorComponents[1] = m;
											colorComponents[2] = yellow;
											colorComponents[3] = k;
											if (mask?.IsMasked(colorComponents) == true)
											{
												color = maskedColorArgb;
												maskColorsAreUsed = true;
											}
											else
											{
												colorSpace.TryDecodeColor(colorComponents, decodeArray, null, 255, out color);
											}
										}

										bitmap[x, y] = color;
									}
								}
							}
						}
							break;
						default:
							// Thrown inside the try, so the catch below still disposes the bitmap.
							throw new Exception(String.Format(Strings.ImageDecoder_DCTFilterUnsupportedColorComponentCount, area.NumberOfComponents));
					}
					return bitmap;
				}
				catch (Exception)
				{
					// Disposes the partly filled bitmap before rethrowing; throw; keeps the
					// original exception and stack.
					bitmap.Dispose();
					throw;
				}
			}
		}

	}
}
