/*
 * Groups an editor's drawing settings, a background brush provider plus arrow and border colors,
 * into a default set and a hot set, both created up front.
 */
using System.Drawing;
using System.Drawing.Design;

namespace C1.Win.TreeView
{
	internal class EditorStyle
	{
		public EditorStyle()
		{
			BBProvider = new C1.Framework.BackgroundBrushProvider();
		}

		public C1.Framework.BackgroundBrushProvider BBProvider { get; set; }
		public Color ArrowColor { get; set; }
		public Color BorderColor { get; set; }
	}

	internal class EditorStyles
	{
		public EditorStyles()
		{
			Default = new EditorStyle();
			Hot = new EditorStyle();
		}
		public EditorStyle Default { get; set; }
		public EditorStyle Hot { get; set; }
	}
}
