/*
 * Maps resource names to parsed objects for one resource dictionary: fonts, ExtGState entries,
 * XObjects, shadings, patterns and color spaces. Each kind lives in its own two-way collection
 * owned by the dictionary. Read fills the collections from a parsed PDF dictionary and keeps the
 * ProcSet flags and any unrecognised keys. When writing, the Get…ResourceName methods hand out a
 * stable name per object and create one with a type prefix on first use. The font queries walk
 * nested form XObjects' resource dictionaries recursively.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Graphics.Patterns;
using GrapeCity.Documents.Pdf.Graphics.Shadings;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics
{
	internal class ResourceDictionary : PdfIndirectSerializableObject
	{
		/// <summary>
		/// Keeps name→object and object→name maps together. A name maps to exactly one object,
		/// while an object keeps only the first name it was registered under.
		/// </summary>
		public abstract class ResourceCollectionBase<T>
		{
			public readonly ResourceDictionary Owner;

			protected Dictionary<string, T> m_ObjectByName = new Dictionary<string, T>();
			protected Dictionary<T, string> m_NameByObject = new Dictionary<T, string>();

			public ResourceCollectionBase(ResourceDictionary owner)
			{
				Owner = owner;
			}

			public void Clear()
			{
				m_ObjectByName.Clear();
				m_NameByObject.Clear();
			}

			public bool ContainsObject(T obj)
			{
				return m_NameByObject.ContainsKey(obj);
			}

			public bool ContainsName(string name)
			{
				return m_ObjectByName.ContainsKey(name);
			}

			/// <summary>
			/// A duplicate name throws from Dictionary.Add. The same object added under a second
			/// name is reachable by both names, but its reverse lookup keeps the first name.
			/// </summary>
			public void Add(T obj, string name)
			{
				m_ObjectByName.Add(name, obj);
				if (!m_NameByObject.ContainsKey(obj))
				{
					m_NameByObject.Add(obj, name);
				}
			}

			public string GetResourceName(T obj, string prefix)
			{
				string name;
				if (m_NameByObject.TryGetValue(obj, out name))
				{
					return name;
				}
				// Find the new index
				for (var i = m_NameByObject.Count; ; i++)
				{
					name = string.Format("{0}{1}", prefix, i);
					if (!m_ObjectByName.ContainsKey(name))
					{
						m_ObjectByName.Add(name, obj);
						m_NameByObject.Add(obj, name);
						return name;
					}
				}
			}

			public bool TryGetResourceByName(string name, out T obj)
			{
				return m_ObjectByName.TryGetValue(name, out obj);
			}

			/// <summary>
			/// Counts names rather than distinct objects, so an object with two names is counted
			/// twice.
			/// </summary>
			public int Count => m_ObjectByName.Count;

			/// <summary>
			/// Can yield the same object more than once if it was registered under several names.
			/// </summary>
			public IEnumerable<T> Objects => m_ObjectByName.Values;
		}

		public class ResourceCollection<T> : ResourceCollectionBase<T> where T : IPdfIndirectSerializableObject
		{
			public ResourceCollection(ResourceDictionary owner) : base(owner)
			{
			}
		}

		/// <summary>
		/// Keys that Read handles itself. Any other key is preserved in m_UnknownProps.
		/// </summary>
		static readonly HashSet<string> s_KnownProps = new HashSet<string>()
		{
			"ExtGState",
			"Pattern",
			"Shading",
			"Font",
			"XObject",
			"ColorSpace",
			"ProcSet",
		};

		public readonly ResourceCollection<Font> Fonts;
		public readonly ResourceCollection<GraphicsStateParams> GraphicsStateParams;
		public readonly ResourceCollection<IXObject> XObjects;
		public readonly ResourceCollection<ShadingBase> Shadings;
		public readonly ResourceCollection<PatternBase> Patterns;
		public readonly ResourceCollection<ColorSpace> ColorSpaces;


		protected PdfDict m_UnknownProps;

		/// <summary>
		/// Stays at All unless a ProcSet array is present in the parsed dictionary.
		/// </summary>
		public ProcSet ProcSet = ProcSet.All;

		public ResourceDictionary()
		{
			Fonts = new ResourceCollection<Font>(this);
			GraphicsStateParams = new ResourceCollection<GraphicsStateParams>(this);
			XObjects = new ResourceCollection<IXObject>(this);
			Shadings = new ResourceCollection<ShadingBase>(this);
			Patterns = new ResourceCollection<PatternBase>(this);
			ColorSpaces = new ResourceCollection<ColorSpace>(this);
		}

		/// <summary>
		/// For each sub-dictionary, every key becomes a resource name. Entries whose value fails to
		/// parse come back null and are skipped, so the collections may hold fewer names than the
		/// file.
		/// </summary>
		protected virtual void Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			if (pdh.TryGetDict("ExtGState", out var dictExtGState))
			{
				foreach (var name in dictExtGState.Value.Keys)
				{
					var extGState = dictExtGState.GetObject(doc, name, GraphicsStateParamsDict.Parser.Instance);
					if (extGState != null)
					{
						GraphicsStateParams.Add(extGState, name);
					}
				}
			}
			if (pdh.TryGetDict("Pattern", out var dictPattern))
			{
				foreach (var name in dictPattern.Value.Keys)
				{
					var pattern = dictPattern.GetObject(doc, name, PatternBase.Parser.Instance);
					if (pattern != null)
					{
						Patterns.Add(pattern, name);
					}
				}
			}
			if (pdh.TryGetDict("Shading", out var dictShading))
			{
				foreach (var name in dictShading.Value.Keys)
				{
					var shading = dictShading.GetObject(doc, name, ShadingBase.Parser.Instance);
					if (shading != null)
					{
						Shadings.Add(shading, name);
					}
				}
			}
			if (pdh.TryGetDict("Font", out var dictFont))
			{
				foreach (var name in dictFont.Value.Keys)
				{
					var font = dictFont.GetObject(doc, name, Font.Parser.Instance);
					if (font != null)
					{
						Fonts.Add(font, name);
					}
				}
			}
			if (pdh.TryGetDict("XObject", out var dictXObject))
			{
				foreach (var name in dictXObject.Value.Keys)
				{
					var xObject = dictXObject.GetObject(doc, name, XObjectParser.Instance);
					if (xObject != null)
					{
						XObjects.Add(xObject, name);
					}
				}
			}
			if (pdh.TryGetDict("ColorSpace", out var dictColorSpace))
			{
				foreach (var name in dictColorSpace.Value.Keys)
				{
					var colorSpace = dictColorSpace.GetObject(doc, name, ColorSpace.Parser.Instance);
					if (colorSpace != null)
					{
						ColorSpaces.Add(colorSpace, name);
					}
				}
			}
			if (pdh.TryGetNameArray("ProcSet", out var procSet, false))
			{
				// Rebuilt from scratch: only procedure set names that match an enum member name,
				// for example "PDF" or "ImageC", set a flag, and unrecognised names are dropped.
				ProcSet = ProcSet.None;
				if (procSet.Contains(ProcSet.PDF.ToString()))
				{
					ProcSet |= ProcSet.PDF;
				}
				if (procSet.Contains(ProcSet.Text.ToString()))
				{
					ProcSet |= ProcSet.Text;
				}
				if (procSet.Contains(ProcSet.ImageB.ToString()))
				{
					ProcSet |= ProcSet.ImageB;
				}
				if (procSet.Contains(ProcSet.ImageC.ToString()))
				{
					ProcSet |= ProcSet.ImageC;
				}
				if (procSet.Contains(ProcSet.ImageI.ToString()))
				{
					ProcSet |= ProcSet.ImageI;
				}
			}

			pdh.CopyToExcluding(ref m_UnknownProps, s_KnownProps);
		}

		internal static ResourceDictionary CreateDefault()
		{
			var resources = new ResourceDictionary();
			return resources;
		}

		/// <summary>
		/// Empties the six collections only. ProcSet and the preserved unknown entries are left
		/// untouched.
		/// </summary>
		public void Clear()
		{
			Fonts.Clear();
			GraphicsStateParams.Clear();
			XObjects.Clear();
			Shadings.Clear();
			Patterns.Clear();
			ColorSpaces.Clear();
		}

		/// <summary>
		/// Adds this dictionary's fonts, then recurses into every form XObject that has its own
		/// resources, so fonts used only inside nested forms are collected too.
		/// </summary>
		public void GetFonts(HashSet<Font> fonts)
		{
			foreach (var font in Fonts.Objects)
			{
				if (!fonts.Contains(font))
				{
					fonts.Add(font);
				}
			}  

			foreach (var xObject in XObjects.Objects)
			{
				if (xObject is FormXObject form && form.ResourceDictionary != null)
				{
					form.ResourceDictionary.GetFonts(fonts);
				}
			}
		}

		/// <summary>
		/// Checks registration in the resource collections, including those of nested forms. It
		/// does not scan content streams for actual use.
		/// </summary>
		public bool IsFontUsed(Font font)
		{
			if (Fonts.ContainsObject(font))
			{
				return true;
			}

			foreach (var xObject in XObjects.Objects)
			{
				if (xObject is FormXObject form && form.ResourceDictionary != null)
				{
					if (form.ResourceDictionary.IsFontUsed(font))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Prefixes produce names such as F0, GS0, I0, SH0, P0 and CS0. A repeated call with the
		/// same object returns the name already assigned.
		/// </summary>
		public string GetFontResourceName(Font font, string prefix = "F") => Fonts.GetResourceName(font, prefix);
		public string GetGraphicsStateParamsResourceName(GraphicsStateParams graphicsStateParams) => GraphicsStateParams.GetResourceName(graphicsStateParams, "GS");
		public string GetXObjectResourceName(IXObject xObject) => XObjects.GetResourceName(xObject, "I");
		public string GetShadingResourceName(ShadingBase shading) => Shadings.GetResourceName(shading, "SH");
		public string GetPatternResourceName(PatternBase pattern) => Patterns.GetResourceName(pattern, "P");
		public string GetColorSpaceResourceName(ColorSpace colorSpace) => ColorSpaces.GetResourceName(colorSpace, "CS");

		/// <summary>
		/// This lookup and the ones below return null when the name is not registered, because
		/// TryGetValue sets its out value to default on a miss.
		/// </summary>
		public ColorSpace GetColorSpace(string name)
		{
			ColorSpaces.TryGetResourceByName(name, out var cs);
			return cs;
		}
		public GraphicsStateParams GetGraphicsStateParams(string name)
		{
			GraphicsStateParams.TryGetResourceByName(name, out var cs);
			return cs;
		}
		public Font GetFont(string name)
		{
			Fonts.TryGetResourceByName(name, out var cs);
			return cs;
		}
		public ShadingBase GetShading(string name)
		{
			Shadings.TryGetResourceByName(name, out var cs);
			return cs;
		}
		public PatternBase GetPattern(string name)
		{
			Patterns.TryGetResourceByName(name, out var cs);
			return cs;
		}
		public IXObject GetXObject(string name)
		{
			XObjects.TryGetResourceByName(name, out var cs);
			return cs;
		}

		internal class Parser : PdfObjParser<ResourceDictionary, IPdfDictHolder>
		{
			protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out ResourceDictionary obj)
			{
				// Always reports success. Entries that fail inside Read are simply omitted.
				obj = new ResourceDictionary();
				obj.Read(parser.Doc, value);
				return true;
			}

			public static readonly Parser Instance = new Parser();
		}
	}
}
