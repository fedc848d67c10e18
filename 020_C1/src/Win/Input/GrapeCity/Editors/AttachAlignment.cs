/*
 * Serializable attach positions. The bits 256, 512 and 1024 choose the left, right or bottom side,
 * with no side bit meaning top. The low two bits pick the spot along that side.
 */
using System;

#nullable disable
namespace C1.Win.Input.GrapeCity.Editors
{
    [Serializable]
    enum AttachAlignment
    {
        Left = 256, // 0x00000100
        LeftTop = 257, // 0x00000101
        LeftMiddle = 258, // 0x00000102
        LeftBottom = 259, // 0x00000103
        /// <summary>
        /// Top is zero, so the top variants carry no side bit; test the side by masking with 0x700.
        /// For example, LeftBottom 259 &amp; 0x700 gives 256, which is Left.
        /// </summary>
        Top = 0,
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        Right = 512, // 0x00000200
        RightTop = 513, // 0x00000201
        RightMiddle = 514, // 0x00000202
        RightBottom = 515, // 0x00000203
        Bottom = 1024, // 0x00000400
        BottomLeft = 1025, // 0x00000401
        BottomCenter = 1026, // 0x00000402
        BottomRight = 1027, // 0x00000403
    }
}
