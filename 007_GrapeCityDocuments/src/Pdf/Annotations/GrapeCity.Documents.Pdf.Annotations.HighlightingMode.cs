namespace GrapeCity.Documents.Pdf.Annotations
{
  internal enum HighlightingMode
  {
    /// <summary>
    /// None is 0 here, while a PDF that omits the highlighting mode implies Invert.
    /// </summary>
    None,
    /// <summary>
    /// Invert the contents of the annotation rectangle.
    /// </summary>
    Invert,
    /// <summary>
    /// Invert the annotation’s border.
    /// </summary>
    Outline,
    /// <summary>
    /// Display the annotation’s down appearance, if any.If no down appearance is defined, the rollover appearance shall be used instead.
    /// </summary>
    Push,
  }
}
