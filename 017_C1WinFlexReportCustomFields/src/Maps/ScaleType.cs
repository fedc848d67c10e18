/*
 * Two scale types; Linear is zero, so it is the default value.
 */
namespace C1.Win.FlexReport.CustomFields.Maps {
    public enum ScaleType {
        Linear,
        Logarithmic
    }
}
