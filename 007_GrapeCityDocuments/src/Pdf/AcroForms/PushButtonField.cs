/*
 * Defines a push-button field; Widget returns the first widget, first adding a light-gray,
 * solid-bordered one when the field has none, so reading the property can change the Widgets list.
 */
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	internal class PushButtonField : Field
	{
		public PushButtonField()
		{
			Type = FieldType.Btn;
			Flags = FieldFlags.Pushbutton;
		}

		public GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation Widget
		{
			get
			{
				if (Widgets.Count <= 0)
				{
					var wa = new GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation
					{
						BackColor = System.Drawing.Color.LightGray
					};
					wa.Border.Style = GrapeCity.Documents.Pdf.Annotations.BorderStyle.Solid;
					Widgets.Add(wa);
				}
				return Widgets[0];
			}
		}
	}
}
