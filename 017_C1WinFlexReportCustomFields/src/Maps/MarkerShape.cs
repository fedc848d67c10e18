/*
 * Lists marker shapes, with None as zero, the default for unset values.
 */
namespace C1.Win.FlexReport.CustomFields.Maps {
    public enum MarkerShape {
        None = 0,
        Circle,
        Triangle,
        Square,
        Diamond,
        Star
    }
}
