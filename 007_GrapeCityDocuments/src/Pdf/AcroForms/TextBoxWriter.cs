/*
 * Draws text-field widgets. GetTextToDraw prepares the displayed string from the field value, and
 * DrawAnnotation builds a text format from the default font and the widget's appearance string,
 * then draws a text box using the field's multiline and required settings.
 */
using C1.Win.Document;
using C1.Win.Document.Util;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Util;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal class TextBoxWriter : FieldWriter
	{
		public static readonly TextBoxWriter Instance = new TextBoxWriter();

		protected string GetTextToDraw(Field field)
		{
			string strValue = field.Value as string ?? string.Empty;
			if (strValue.Length > 0)
			{
				if (field.GetFlag(FieldFlags.Password))
				{
					strValue = new string('*', strValue.Length);
				}
				// Masking happens before truncation, so a password shows at most MaxLen stars; for
				// example, "secret" with MaxLen 3 draws "***". A non-string value draws as empty.
				if (field.MaxLen > 0 && strValue.Length > field.MaxLen)
				{
					strValue = strValue.Substring(0, field.MaxLen);
				}
			}
			return strValue;
		}

		public override void DrawAnnotation(C1Graphics graphics, Field field, WidgetAnnotation wa)
		{
			string text = GetTextToDraw(field);
			C1TextFormat2 format = new C1TextFormat2();
			if (null == format.Font)
			{
				format.Font = FieldWriter.c_DefFont;
			}
			wa.ParseAppearanceString(wa.DefaultAppearanceString, format, true);

			graphics.DrawTextBox(
				wa.Rect,
				text,
				field.GetFlag(FieldFlags.Multiline),
				format,
				wa.BackColor,
				wa.Border,
				wa.ActualJustification,
				field.Required);
		}
	}
}
