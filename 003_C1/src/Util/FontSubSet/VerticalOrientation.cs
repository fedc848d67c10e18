using System;

namespace C1.Util
{
    /// <summary>
    /// Vertical_Orientation property values (UAX #50).
    /// </summary>
    internal enum VerticalOrientation : byte
    {
        /// <summary>Upright.</summary>
        U,
        /// <summary>Rotated 90 degrees clockwise.</summary>
        R,
        /// <summary>Transformed, else upright.</summary>
        Tu,
        /// <summary>Transformed, else rotated.</summary>
        Tr
    }
}
