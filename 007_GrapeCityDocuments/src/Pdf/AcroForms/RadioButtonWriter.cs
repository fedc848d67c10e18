/*
 * Renders radio-button widgets. GetValues builds one state name per widget, and GetValue turns the
 * field's value into one of those names or "Off". DrawAnnotation uses that name to decide whether
 * the given widget is checked, then draws the widget as a check box whose mark comes from
 * GetCheck, given the caption and a dot.
 */
using C1.Win.Document;
using C1.Win.Document.Util;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal class RadioButtonWriter : FieldWriter
	{
		public static readonly RadioButtonWriter Instance = new RadioButtonWriter();

		/// <summary>
		/// The result is always a string. With names and a radio field, an int counts only as an
		/// in-range index and a string only if it is among the names; without them, any
		/// non-negative value's text is used. Example: names A, B, C and value 1 give "B", while
		/// value 5 gives "Off".
		/// </summary>
		private object GetValue(Field field, string[] values, object value)
		{
			RadioButtonField rbf = field as RadioButtonField;
			if (values != null && rbf != null && value != null)
			{
				if (value is int)
				{
					int index = (int)value;
					if (index >= 0 && index < values.Length)
						return values[index];
				}
				else
				{
					string stringValue = value as string;
					if (Array.IndexOf(values, stringValue) >= 0)
						return stringValue;
				}
			}
			else
			{
				string text = (value == null || (value is int number && number < 0)) ? string.Empty : value.ToString();
				if (!string.IsNullOrEmpty(text))
					return text;
			}
			return "Off";
		}

		/// <summary>
		/// Each name is the widget's on-state, else its name, else its position as text; the result
		/// is null when the field is not a radio field or has no widgets.
		/// </summary>
		internal string[] GetValues(Field field)
		{
			RadioButtonField rbf = field as RadioButtonField;
			if (rbf == null || rbf.Widgets.Count <= 0)
				return null;
			string[] values = new string[rbf.Widgets.Count];
			for (int i = 0; i < values.Length; i++)
			{
				WidgetAnnotation wa = rbf.Widgets[i];
				string value = wa.GetOnState();
				if (string.IsNullOrEmpty(value))
					value = wa.Name;
				if (string.IsNullOrEmpty(value))
					value = i.ToString();
				values[i] = value;
			}
			// Runs only when the flags are set and RadiosInUnison is clear: each group of widgets
			// sharing a name is renamed to their own positions. Example: A, B, A becomes "0", B,
			// "2".
			if (field.Flags?.HasFlag(FieldFlags.RadiosInUnison) == false)
			{
				// remove duplicate values
				for (int i = 0; i < values.Length; i++)
				{
					bool changed = false;
					for (int j = i + 1; j < values.Length; j++)
					{
						if (values[i] == values[j])
						{
							values[j] = j.ToString();
							changed = true;
						}
					}
					if (changed)
						values[i] = i.ToString();
				}
			}
			return values;
		}

		public override void DrawAnnotation(C1Graphics graphics, Field field, WidgetAnnotation wa)
		{
			C1TextFormat2 format = new C1TextFormat2();
			format.Font = FieldWriter.c_DefSymbolFont;
			wa.ParseAppearanceString(wa.DefaultAppearanceString, format, false);

			string[] values = GetValues(field);
			object valueObj = GetValue(field, values, field.Value);
			bool @checked;
			// In unison mode, each widget whose name, found as in GetValues, equals the value is
			// checked, so same-named buttons turn on together.
			if (field.GetFlag(FieldFlags.RadiosInUnison) && (valueObj is string valueStr))
			{
				string onState = wa.GetOnState();
				if (string.IsNullOrEmpty(onState))
					onState = wa.Name;
				if (string.IsNullOrEmpty(onState))
					onState = field.Widgets.IndexOf(wa).ToString();
				@checked = (onState == valueStr);
			}
			else
			{
				int selectedIndex = -1;
				if (valueObj is int valueInt)
				{
					selectedIndex = valueInt;
				}
				else if (valueObj is string s)
				{
					selectedIndex = Array.IndexOf(values, s);
				}
				// Otherwise only the widget whose position equals the value's index among the
				// names is checked; an "Off" value not among the names gives -1, so no widget is
				// checked.
				@checked = (field.Widgets.IndexOf(wa) == selectedIndex);
			}

			Color foreColor = format.ForeColor.FromC1Color();
			Color backColor = format.BackColor.FromC1Color();
			graphics.DrawCheckBox(wa.Rect, @checked, format.Font, format.FontSize, foreColor, backColor, wa.Border, 
				FieldWriter.GetCheck(wa.ButtonAppearance.Caption, "●"));
		}

		public override GrapeCity.Documents.Pdf.Graphics.FormXObject GetAnnotationRenderFromXObject(Field field, WidgetAnnotation wa)
		{
			if (wa.mi_AppearanceStreams == null ||
			    wa.mi_AppearanceStreams.Normal == null)
			{
				return base.GetAnnotationRenderFromXObject(field, wa);
			}
			// When a normal appearance dictionary is present, the stream for the widget's current
			// appearance state is used instead of a generated one.
			return wa.mi_AppearanceStreams.Normal[wa.AppearanceState];
		}
	}
}
