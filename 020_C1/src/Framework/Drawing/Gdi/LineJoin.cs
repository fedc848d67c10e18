/*
 * Serializable line join styles; Bevel is zero and is therefore the default.
 */
using System;

#nullable disable
namespace C1.Framework.Drawing.Gdi
{
    [Serializable]
    public enum LineJoin
    {
        Bevel = 0,
        Miter = 1,
        Round = 2,
    }
}
