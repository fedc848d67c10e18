/*
 * Marked-content tag named Artifact whose Type, Subtype and BBox are entries in its properties
 * dictionary. Reading an absent entry gives an empty string or null, and setting an empty string
 * or null removes the entry. Types and Subtypes list name constants for the first two.
 */
using System.Drawing;

namespace GrapeCity.Documents.Pdf.MarkedContent
{
	internal class TagArtifact : TagPropsBase
	{
		public static class Types
		{
			public const string TypePagination = "Pagination";
			public const string TypeLayout = "Layout";
			public const string TypePage = "Page";
			public const string TypeBackground = "Background";
		}

		public static class Subtypes
		{
			public const string Header = "Header";
			public const string Footer = "Footer";
			public const string Watermark = "Watermark"; 
		}

		private protected override string GetTagName() => "Artifact";

		public string Type
		{
			get { return GetName("Type", string.Empty); }
			set { SetName("Type", value); }
		}

		public string Subtype
		{
			get { return GetName("Subtype", string.Empty); }
			set { SetName("Subtype", value); }
		}

		public RectangleF? BBox
		{
			get { return GetRect("BBox", null); }
			set { SetRect("BBox", value); }
		}
	}
}
