using C1.Win.Document.Util;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Text;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.AcroForms
{
  internal class FieldWriter
  {
    /// <summary>
    /// Each PDF check code is a single character drawn in the symbol font. Its Unicode counterpart
    /// is used for drawing.
    /// </summary>
    public const string c_PdfCheckCircle = "l";
    public const string c_UnicodeCheckCircle = "●";
    public const string c_PdfCheckCheck = "4";
    public const string c_UnicodeCheckCheck = "✓";
    public const string c_PdfCheckCross = "8";
    public const string c_UnicodeCheckCross = "✕";
    public const string c_PdfCheckDiamond = "u";
    public const string c_UnicodeCheckDiamond = "◆";
    public const string c_PdfCheckSquare = "n";
    public const string c_UnicodeCheckSquare = "■";
    public const string c_PdfCheckStar = "H";
    public const string c_UnicodeCheckStar = "★";

    public const float c_DefFontSize = 12;
    public static readonly Font c_DefFont = StandardFonts.Helvetica;
    public static readonly Font c_DefSymbolFont = StandardFonts.ZapfDingbats;
    public static readonly FieldWriter Instance = new FieldWriter();

    public static Dictionary<string, string> s_PdfCheckToTextCheck = new Dictionary<string, string>()
    {
      {c_PdfCheckCircle, c_UnicodeCheckCircle },
      {c_PdfCheckCheck, c_UnicodeCheckCheck },
      {c_PdfCheckCross, c_UnicodeCheckCross },
      {c_PdfCheckDiamond, c_UnicodeCheckDiamond },
      {c_PdfCheckSquare, c_UnicodeCheckSquare },
      {c_PdfCheckStar, c_UnicodeCheckStar }
    };

    public static Dictionary<string, CheckStyle> s_StringToCheckStyle = new Dictionary<string, CheckStyle>()
    {
      {c_PdfCheckCircle, CheckStyle.Circle},
      {c_PdfCheckCheck, CheckStyle.Check},
      {c_PdfCheckCross, CheckStyle.Cross},
      {c_PdfCheckDiamond, CheckStyle.Diamond},
      {c_PdfCheckSquare, CheckStyle.Square},
      {c_PdfCheckStar, CheckStyle.Star}
    };

    public static Dictionary<CheckStyle, string> s_CheckStyleToString = new Dictionary<CheckStyle, string>()
    {
      {CheckStyle.Circle, c_PdfCheckCircle },
      {CheckStyle.Check, c_PdfCheckCheck },
      {CheckStyle.Cross, c_PdfCheckCross },
      {CheckStyle.Diamond, c_PdfCheckDiamond },
      {CheckStyle.Square, c_PdfCheckSquare },
      {CheckStyle.Star, c_PdfCheckStar }
    };

    public virtual FormXObject GetAnnotationRenderFromXObject(Field field, WidgetAnnotation wa)
    {
      return wa.mi_AppearanceStreams?.Normal?.Default;
    }

    public virtual void DrawAnnotation(C1Graphics graphics, Field field, WidgetAnnotation wa)
    {
    }

    /// <summary>
    /// This falls back to defCheck when the caption is empty or is not one of the six known codes.
    /// </summary>
    public static string GetCheck(string pdfCheck, string defCheck)
    {
      string check;
      if (string.IsNullOrEmpty(pdfCheck) || !s_PdfCheckToTextCheck.TryGetValue(pdfCheck, out check))
        return defCheck;
      return check;
    }
  }

  internal class PushButtonWriter : FieldWriter
  {
    public static readonly PushButtonWriter Instance = new PushButtonWriter();

    /// <summary>
    /// This parses the widget's default appearance over the default font. An appearance string with
    /// no font leaves Helvetica in place.
    /// </summary>
    public override void DrawAnnotation(C1Graphics graphics, Field field, WidgetAnnotation wa)
    {
      var fmt = new C1TextFormat2();
      if (fmt.Font == null)
        fmt.Font = c_DefFont;
      wa.ParseAppearanceString(wa.DefaultAppearanceString, fmt, true);

      var ba = wa.ButtonAppearance;
      graphics.DrawPushButton(wa.Rect, ba.Caption, ba.Image, fmt, wa.BackColor, ba.ImageScale, ba.CaptionImageRelation, wa.Border);
    }
  }

  internal class CheckBoxWriter : FieldWriter
  {
    public static readonly CheckBoxWriter Instance = new CheckBoxWriter();

    public override void DrawAnnotation(C1Graphics graphics, Field field, WidgetAnnotation wa)
    {
      var fmt = new C1TextFormat2();
      // The symbol font is forced here, and the appearance string is parsed with a different flag
      // than text fields use. The check glyph comes from the caption, defaulting to a check mark.
      fmt.Font = c_DefSymbolFont;
      wa.ParseAppearanceString(wa.DefaultAppearanceString, fmt, false);

      bool isChecked = false;
      // A value that is not a bool draws unchecked.
      if (field.Value is bool b)
        isChecked = b;
      var foreColor = fmt.ForeColor.FromC1Color();
      graphics.DrawCheckBox(wa.Rect, isChecked, fmt.Font, fmt.FontSize, foreColor, wa.BackColor, wa.Border, 
        GetCheck(wa.ButtonAppearance.Caption, c_UnicodeCheckCheck));
    }

    public override FormXObject GetAnnotationRenderFromXObject(Field field, WidgetAnnotation wa)
    {
      if (wa.mi_AppearanceStreams == null || wa.mi_AppearanceStreams.Normal == null)
        return base.GetAnnotationRenderFromXObject(field, wa);

      // The normal appearance stream is picked by the widget's current appearance state, not the
      // default entry.
      return wa.mi_AppearanceStreams.Normal[wa.AppearanceState];
    }
  }

  internal abstract class ChoiceWriter : FieldWriter
  {
    private string GetValue(ChoiceFieldItem item)
    {
      if (!string.IsNullOrEmpty(item.Value))
        return item.Value;
      return item.Text;
    }

    /// <summary>
    /// A single int becomes one index. An int[] is used as is. Any other value gives null.
    /// </summary>
    private int[] GetIndexes(object value)
    {
      int[] indexes;
      if (value is int)
        indexes = new int[] { (int)value };
      else
        indexes = value as int[];
      return indexes;
    }

    /// <summary>
    /// Indexes outside the item range are skipped. The result is null when none remain, a single
    /// string for one index, and an array for several.
    /// </summary>
    private object GetValue(IList<ChoiceFieldItem> items, object value)
    {
      var indexes = GetIndexes(value);
      if (indexes == null || indexes.Length == 0)
        return null;

      if (indexes.Length == 1)
      {
        int i = indexes[0];
        if (i >= 0 && i < items.Count)
          return new Spec.PdfString(GetValue(items[i]));
      }
      else
      {
        var arr = new Spec.PdfArray();
        foreach (int i in indexes)
        {
          if (i >= 0 && i < items.Count)
            arr.Add(new Spec.PdfString(GetValue(items[i])));
        }
        if (arr.Count > 0)
          return arr;
      }

      return null;
    }

    protected static IList<ChoiceFieldItem> GetItems(Field field)
    {
      if (field is ChoiceField cf)
        return cf.Items;
      return null;
    }
  }

  internal class ComboBoxWriter : ChoiceWriter
  {
    public static readonly ComboBoxWriter Instance = new ComboBoxWriter();

    public override void DrawAnnotation(C1Graphics graphics, Field field, WidgetAnnotation wa)
    {
      var fmt = new C1TextFormat2();
      if (fmt.Font == null)
        fmt.Font = c_DefFont;
      wa.ParseAppearanceString(wa.DefaultAppearanceString, fmt, true);

      var items = GetItems(field);

      graphics.DrawComboBox(wa.Rect, items, ChoiceField.GetIndex(field.Value), fmt, wa.BackColor, wa.Border, field.Required);
    }
  }

  internal class ListBoxWriter : ChoiceWriter
  {
    public static readonly ListBoxWriter Instance = new ListBoxWriter();

    /// <summary>
    /// Draws the items from the field's top index on, the selected ones highlighted.
    /// </summary>
    public override void DrawAnnotation(C1Graphics graphics, Field field, WidgetAnnotation wa)
    {
      var fmt = new C1TextFormat2();
      if (fmt.Font == null)
        fmt.Font = c_DefFont;
      wa.ParseAppearanceString(wa.DefaultAppearanceString, fmt, true);

      var lb = field as ListBoxField;
      graphics.DrawListBox(wa.Rect, GetItems(field), lb?.SelectedIndexes, lb?.TopIndex ?? 0, fmt, wa.BackColor, wa.Border, field.Required);
    }
  }

#if REPEATED_TEXTBOXWRITER // repeats TextBoxWriter.cs, the fuller copy (multiline and password), which is built
  internal class TextBoxWriter : FieldWriter
  {
    public static readonly TextBoxWriter Instance = new TextBoxWriter();

    /// <summary>
    /// A null value draws as empty text. Any other non-string value uses ToString.
    /// </summary>
    protected static string GetTextToDraw(Field field)
    {
      switch (field.Value)
      {
        case string s:
          return s;
        case null:
          return "";
      }

      return field.Value.ToString();
    }

    public override void DrawAnnotation(C1Graphics graphics, Field field, WidgetAnnotation wa)
    {
      var text = GetTextToDraw(field);
      var fmt = new C1TextFormat2();
      if (fmt.Font == null)
        fmt.Font = c_DefFont;
      wa.ParseAppearanceString(wa.DefaultAppearanceString, fmt, true);

      graphics.DrawTextBox(wa.Rect, text, fmt, wa.BackColor, wa.Border, wa.ActualJustification, field.Required);
    }
  }
#endif

  internal class CombTextBoxWriter : TextBoxWriter
  {
    public static readonly CombTextBoxWriter Instance = new CombTextBoxWriter();

    public override void DrawAnnotation(C1Graphics graphics, Field field, WidgetAnnotation wa)
    {
      var text = GetTextToDraw(field);
      var fmt = new C1TextFormat2();
      if (fmt.Font == null)
        fmt.Font = FieldWriter.c_DefFont;
      wa.ParseAppearanceString(wa.DefaultAppearanceString, fmt, true);

      // The number of comb cells comes from the field's MaxLen, which GetWriter requires to be
      // positive before choosing this writer.
      graphics.DrawCombTextBox(wa.Rect, text, field.MaxLen, fmt, wa.BackColor, wa.Border, wa.ActualJustification, field.Required);
    }
  }
}
