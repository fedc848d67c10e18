using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using GrapeCity.Documents.Pdf.ImageDecoder;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
	/// <summary>
	/// Serves  as a  means  for specifying  the  color  of  graphics objects  and
	/// manipulating  image samples. Every  color space  is first  defined in  an
	/// abstract  family-specific way  called its  color space family. There are
	/// also PDF-defined  color space families  that support specific color
	/// representations  used in many applications. In addition, an application
	/// can define color space families of its own. Once a color space has been
	/// defined, it is specified as the current color space  as  part  of the
	/// graphics  state, with colors then being established in terms of components
	/// in the  current color  space.
	/// </summary>
	/// <remarks>
	/// Derived classes are: <see cref="DeviceColorSpace"/>, <see cref="CIEColorSpace"/>, <see cref="UncoloredPattern"/>,
	/// <see cref="Separation"/>,<see cref="Indexed"/>, <see cref="DeviceN"/>. 
	/// </remarks>
	internal abstract class ColorSpace : IPdfIndirectSerializableObject
	{
		#region object model

		#region predefined color spaces
		/// <summary>
		/// Device-dependent gray color space. See <see cref="DeviceGray"/>.
		/// </summary>
		public static DeviceGray DeviceGray
		{
			get
			{
				return DeviceGray.Instance;
			}
		}

		/// <summary>
		/// Device-dependent RGB color space. See <see cref="DeviceRGB"/>.
		/// </summary>
		public static DeviceRGB DeviceRGB
		{
			get
			{
				return DeviceRGB.Instance;
			}
		}

		/// <summary>
		/// Device-dependent CMYK color space. See <see cref="DeviceCMYK"/>.
		/// </summary>
		public static DeviceCMYK DeviceCMYK
		{
			get
			{
				return DeviceCMYK.Instance;
			}
		}

		/// <summary>
		/// See <see cref="Pattern"/>
		/// </summary>
		public static Pattern Pattern
		{
			get
			{
				return Pattern.Instance;
			}
		}

		/// <summary>
		/// Uncolored pattern with <see cref="DeviceRGB"/> base color space.
		/// </summary>
		public static UncoloredPattern DeviceRGBUncoloredPattern
		{
			get
			{
				return UncoloredPattern.DeviceRGBInstance;
			}
		}
		#endregion

		/// <summary>
		/// Color.
		/// </summary>
		public abstract class ColorBase
		{
			/// <summary>
			/// Color space.
			/// </summary>
			public abstract ColorSpace ColorSpace { get; }

			/// <summary>
			/// Emits both the color space selection and the color value; stroke picks the stroking
			/// operators.
			/// </summary>
			internal abstract void Write(PdfContentStreamWriter w, ResourceDictionary rd, bool stroke);

			internal void WriteWithColorSpace(PdfContentStreamWriter w, ResourceDictionary rd, bool stroke, ColorSpace cs)
			{
				// The space is registered in the resource dictionary first so the CS/cs operator
				// can name it.
				string resourceName = rd.GetColorSpaceResourceName(cs);

				if (stroke)
				{
					w.BeginOperator();
					w.WriteName(resourceName);
					w.EndOperator(PdfStreamWriterBase.cs_CS);

					w.BeginOperator();
					this.WriteValue(w);
					w.EndOperator(PdfStreamWriterBase.cs_SCN);
				}
				else
				{
					w.BeginOperator();
					w.WriteName(resourceName);
					w.EndOperator(PdfStreamWriterBase.cs_cs);

					w.BeginOperator();
					this.WriteValue(w);
					w.EndOperator(PdfStreamWriterBase.cs_scn);
				}
			}
			internal abstract void WriteValue(PdfContentStreamWriter w);

            /// <summary>
            /// Compares this and other color.
			/// </summary>
			/// <param name="c">Color to compare with.</param>
            public virtual bool Equals(System.Drawing.Color c)
            {
				return false;
            }

            /// <summary>
            /// Decodes the color.
            /// </summary>
            /// <param name="alpha">Alpha value.</param>
            /// <param name="color">Returns color components for optimization in some cases.</param>
            public virtual bool TryDecodeColor(byte alpha, out System.Drawing.Color color)
            {
				color = System.Drawing.Color.Black;
				return false;
			}

			/// <summary>
			/// Checks that colors are equal.
			/// </summary>
            public static bool AreEquals(ColorSpace.ColorBase? c1, System.Drawing.Color c2)
            {
				return c1 != null && c1.Equals(c2);
            }
        }

		/// <summary>
		/// Creates an empty color. 
		/// </summary>
		internal abstract ColorBase GetDefaultColor();

		/// <summary>
		/// Creates a color of all the color space.
		/// </summary>
		internal abstract ColorBase? ReadColor(IOperandStack stack, IResourceProvider resourceProvider);

		#endregion

		#region static

		internal class Parser : PdfObjParser<ColorSpace, Object>
		{
			static readonly TypeTable<string, CIEColorSpace> s_CIESpaces;
			static readonly TypeTable<string, SpecialColorSpace> s_SpecialSpaces;

			static Parser()
			{
				s_CIESpaces = new TypeTable<string, CIEColorSpace>();
				s_SpecialSpaces = new TypeTable<string, SpecialColorSpace>();

				s_CIESpaces.Add("CalGray", () => { return new CalGray(); });
				s_CIESpaces.Add("CalRGB", () => { return new CalRGB(); });
				s_CIESpaces.Add("Lab", () => { return new Lab(); });
				s_CIESpaces.Add("ICCBased", () => { return new ICCBased(); });

				s_SpecialSpaces.Add("Pattern", () => { return new UncoloredPattern(); });
				s_SpecialSpaces.Add("Indexed", () => { return new Indexed(); });
				s_SpecialSpaces.Add("Separation", () => { return new Separation(); });
				s_SpecialSpaces.Add("DeviceN", () => { return new DeviceN(); });
			}

			public static readonly ColorSpace.Parser Instance = new ColorSpace.Parser();

			protected override bool TryParse(PdfParser parser, object value, out ColorSpace obj)
			{
				obj = null;
				var name = value as string;
				IPdfArrayHolder? arr;
				while (true)
				{
					if (!string.IsNullOrEmpty(name))
					{
						obj = DeviceColorSpace.GetByName(name);
						if (obj != null)
							return true;
						// Pattern as a bare name maps to the shared colored-pattern instance; any
						// other unknown name fails.
						if (name == ColorSpace.Pattern.Name)
						{
							obj = ColorSpace.Pattern;
							return true;
						}
						return false;
					}

					// A one-element array such as [/DeviceRGB] is treated like the bare name: the
					// loop runs again with the name taken from element 0.
					arr = value as IPdfArrayHolder;
					if (arr == null)
						return false;
					if (!arr.TryGetName(0, out name, true))
						return false;
					if (arr.Value.Count != 1)
						break;
				}

				// CIE spaces need exactly two elements: the family name and its parameter object
				// or stream.
				if (arr.Value.Count == 2 && s_CIESpaces.TryGetValue(name, out var factory))
				{
					obj = factory();
					if (((CIEColorSpace)obj).Read(arr.Value[1]))
					{
						return true;
					}
					obj = null;
					return false;
				}
				// Special spaces get the whole array and the document, since they carry a variable
				// number of operands and may refer to other objects.
				if (s_SpecialSpaces.TryGetValue(name, out var factory1))
				{
					obj = factory1();
					if (((SpecialColorSpace)obj).Read(parser.Doc, arr))
					{
						return true;
					}
					obj = null;
					return false;
				}
				return false;
			}
		}

		#endregion

		#region Object

		/// <summary>
		/// Returns an empty ID and ignores writes unless a subclass overrides it.
		/// </summary>
		internal virtual PdfObjID OldObjID
		{
			get
			{
				return PdfObjID.Empty;
			}
			set
			{				
			}
		}
		
		PdfObjID IPdfIndirectSerializableObject.OldObjID
		{
			get { return OldObjID; }
			set { OldObjID = value; }
		}
		#endregion

		#region helper methods
		
		internal virtual void Loaded(PdfDocument doc)
		{					
		}

		void IPdfIndirectSerializableObject.Loaded(PdfDocument doc)
		{
			Loaded(doc);
		}

		/// <summary>
		/// Decodes the color.
		/// </summary>
		/// <param name="colorComponents">Color components.</param>
		/// <param name="alpha">Alpha value.</param>
		/// <param name="color">Returns color components for optimization in some cases.</param>
		internal virtual bool TryDecodeColor(float[] colorComponents, byte alpha, out uint color)
		{
			throw new NotImplementedException(string.Format(Strings.ImageDecoder_ColorSpaceDecodingNotImplemented, this.GetType().Name));
		}

		/// <summary>
		/// Undoes premultiplication against a matte using the first matte entry. Example: matte 0,
		/// alpha 128 and decoded v 1 give 128/255 ≈ 0.5.
		/// </summary>
		protected float GetMatteComponent(int[] colorComponents, ColorComponentDecode[] decode, float[] matte, byte alpha, int index)
		{
			float v = decode[index].Dmin + colorComponents[index] * decode[index].Koef;
			// Only matte[0] is used, whatever the index.
			return matte[0] + alpha / 255f * (v - matte[0]);
		}


		/// <summary>
		/// Decodes the color.
		/// </summary>
		/// <param name="colorComponents">Color components.</param>
		/// <param name="alpha">Alpha value.</param>
		/// <param name="color">Returns color components for optimization in some cases.</param>
		internal virtual bool TryDecodeColor(int[] colorComponents, ColorComponentDecode[] decode, float[]? matte, byte alpha, out uint color)
		{
			throw new NotImplementedException(string.Format(Strings.ImageDecoder_ColorSpaceDecodingNotImplemented, this.GetType().Name));
		}

		/// <summary>
		/// The number of color component.
		/// </summary>
		internal abstract int ColorComponentCount { get; }

		internal virtual float[] GetDefaultDecode(int bitsPerComponent)
		{
			throw new NotImplementedException(string.Format(Strings.ImageDecoder_ColorSpaceDecodingNotImplemented, this.GetType().Name));
		}

		/// <summary>
		/// Tiling patterns are detected for both colored and uncolored pattern colors by looking up
		/// the pattern by name.
		/// </summary>
		internal static bool IsColorUseTillingPattern(ColorSpace.ColorBase? color, 
			Func<string, Graphics.Patterns.PatternBase?> getPatternMethod)
		{
			if(color == null)
			{
				return false;
			}
			var pcolor = color as Pattern.Color;
			if (pcolor != null)
			{
				return getPatternMethod(pcolor.PatternName) is Graphics.Patterns.TilingPattern;
			}
			var ucolor = color as UncoloredPattern.Color;
			return ucolor != null && getPatternMethod(ucolor.PatternName) is Graphics.Patterns.TilingPattern;
		}
		#endregion
	}
}
