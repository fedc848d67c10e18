/*
 * Lists the kinds of legend item, with None as the zero default.
 */
namespace C1.Win.FlexReport.CustomFields.Maps {
    public enum LegendItemKind {
        None = 0,
        Point,
        Line,
        KML,
        ColorSwatch,
        Text
    }
}
