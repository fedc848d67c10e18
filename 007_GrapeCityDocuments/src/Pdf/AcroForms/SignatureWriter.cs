/*
 * Draws an unsigned signature widget: a new text format, given the default font if it has none, is
 * filled from the widget's default appearance string and drawn in the widget's rectangle with its
 * back color and border.
 */
using C1.Win.Document;
using C1.Win.Document.Util;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Util;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal class SignatureWriter : FieldWriter
	{
		public static readonly SignatureWriter Instance = new SignatureWriter();

		public override void DrawAnnotation(C1Graphics graphics, Field field, WidgetAnnotation wa)
		{
			C1TextFormat2 format = new C1TextFormat2();
			if (null == format.Font)
			{
				format.Font = FieldWriter.c_DefFont;
			}
			wa.ParseAppearanceString(wa.DefaultAppearanceString, format, true);
			graphics.DrawUnsignedSignature(wa.Rect, format, wa.BackColor, wa.Border);
		}
	}
}
