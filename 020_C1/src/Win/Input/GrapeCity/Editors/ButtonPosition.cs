/*
 * Serializable button placement on the left or right side, inside or outside.
 */
using System;

#nullable disable
namespace C1.Win.Input.GrapeCity.Editors
{
    [Serializable]
    enum ButtonPosition
    {
        LeftInside,
        LeftOutside,
        RightInside,
        RightOutside,
    }
}
