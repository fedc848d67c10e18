/*
 * Chooses full or abbreviated AM/PM designators; the full one is the default.
 */
namespace C1.Win.Input.GrapeCity.Editors
{
    enum AmPmPattern
    {
        AmPmDesignator,
        AbbreviatedAmPmDesignator,
    }
}
