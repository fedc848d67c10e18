using C1.Framework;

namespace C1.Win.Input.Utils
{
    /// <summary>
    /// Builds the vector glyphs drawn for check boxes, radio buttons and arrows. Every property
    /// constructs new icon objects on each read, so a caller can change a returned icon without
    /// touching other users. The box and radio glyphs are composites whose layers are added in a
    /// fixed order over 13- or 14-unit view boxes, and the arrows take their view-box sizes from
    /// Consts.
    /// </summary>
    internal static class Glyphs
    {
        public static C1Icon CheckMark
        {
            get
            {
                // The view box starts at (1, 1) and spans 12 units, framing the mark inside the
                // 13-unit box used by Checked, which adds this glyph as its last layer.
                return new C1PathIcon
                {
                    ViewBox = new System.Drawing.Rectangle(1, 1, 12, 12),
                    Data = "M9.2130175,3.8076935 L10,4.5636106 L5.6923075,9.1923084 L5.588757,9.1923084 L3,6.2929006 L3.7533283,5.5680485 L5.6923075,7.5355039 z"
                };
            }
        }
        public static C1Icon Checked
        {
            get
            {
                var icon = new C1CompositeIcon();
                // The first layer covers the whole 13 × 13 square.
                var path1 = new C1PathIcon { Data = "M 13 0 L 13 13 L 0 13 L 0 0 z", ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13) };
                // The second layer pairs the outer 0–13 square with an inner 1–12 square as a
                // separate subpath, and turns AllowSmoothing off for these axis-aligned edges.
                var path2 = new C1PathIcon
                {
                    Data = "M1,1 L1,12 L12,12 L12,1 z M0,0 L13,0 L13,13 L0,13 z",
                    ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13),
                    AllowSmoothing = false
                };
                icon.Icons.Add(path1);
                icon.Icons.Add(path2);
                // A fresh CheckMark instance is added last, after both box layers.
                icon.Icons.Add(CheckMark);
                return icon;
            }
        }
        public static C1Icon Indeterminate
        {
            get
            {
                var icon = new C1CompositeIcon();
                var path1 = new C1PathIcon { Data = "M 13 0 L 13 13 L 0 13 L 0 0 z", ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13) };
                // Same two layers as Checked, but this path adds a third subpath, the 3–10 square,
                // in place of a check mark layer.
                var path2 = new C1PathIcon
                {
                    Data = "M3,3 L10,3 L10,10 L3,10 z M1,1 L1,12 L12,12 L12,1 z M0,0 L13,0 L13,13 L0,13 z",
                    ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13),
                    AllowSmoothing = false
                };
                icon.Icons.Add(path1);
                icon.Icons.Add(path2);
                return icon;
            }
        }
        /// <summary>
        /// Matches the first two layers of Checked exactly, with no third layer.
        /// </summary>
        public static C1Icon Unchecked
        {
            get
            {
                var icon = new C1CompositeIcon();
                var path1 = new C1PathIcon { Data = "M 13 0 L 13 13 L 0 13 L 0 0 z", ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13) };
                var path2 = new C1PathIcon
                {
                    Data = "M1,1 L1,12 L12,12 L12,1 z M0,0 L13,0 L13,13 L0,13 z",
                    ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13),
                    AllowSmoothing = false
                };
                icon.Icons.Add(path1);
                icon.Icons.Add(path2);
                return icon;
            }
        }
        public static C1Icon CheckedRadio
        {
            get
            {
                var icon = new C1CompositeIcon();
                // Uses a 14 × 14 view box while path2 uses 13 × 13, so the two layers do not share
                // one coordinate frame.
                var path1 = new C1PathIcon
                {
                    Data = "M6.5,3 C8.4,3 10,4.5 10,6.5 C10,8.4 8.4,10 6.5,10 C4.56,10 3,8.4 3,6.5 C3,4.5 4.5,3 6.5,3 z M6,1 C6.0546875,1 6.1,1 6.1633244,1.0018234 L6.2688227,1 L6.2202759,1 C3.3461914,1.1567383 1,3.59375 1,6.5 C1,9.5 3.5,12 6.5,12 C9.5,12 12,9.5 12,6.5 C12,3.59375 9.6538086,1.1567383 6.3251495,1.0072631 L6.2688227,1 L6.3597488,1 C6.4063721,1 6.453125,1 6.5,1 z M6.5,0 C10,0 13,3 13,6.5 C13,10 10,13 6.5,13 C3,13 0,10 0,6.5 C0,3 3,0 6.5,0 z",
                    ViewBox = new System.Drawing.Rectangle(0, 0, 14, 14)
                };
                var path2 = new C1PathIcon
                {
                    Data = "M6.5,1 C3.5,1 1,3.5 1,6.5 C1,9.5 3.5,12 6.5,12 C9.5,12 12,9.5 12,6.5 C12,3.5 9.5,1 6,1 z",
                    ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13)
                };
                // path2 goes in before path1, the reverse of the order they are built in.
                icon.Icons.Add(path2);
                icon.Icons.Add(path1);
                return icon;
            }
        }
        /// <summary>
        /// Same layering as CheckedRadio, except path1 lacks the leading subpath that spans 3 to
        /// 10.
        /// </summary>
        public static C1Icon UncheckedRadio
        {
            get
            {
                var icon = new C1CompositeIcon();
                var path1 = new C1PathIcon
                {
                    Data = "M6.5,1 C3.5,1 1,3.5 1,6.5 C1,9.5 3.5,12 6.5,12 C9.5,12 12,9.5 12,6.5 C12,3.5 9.5,1 6,1 z M6.5,0 C10,0 13,3 13,6.5 C13,10 10,13 6.5,13 C3,13 0,10 0,6.5 C0,3 3,0 6.5,0 z",
                    ViewBox = new System.Drawing.Rectangle(0, 0, 14, 14)
                };
                var path2 = new C1PathIcon
                {
                    Data = "M6.5,1 C3.5,1 1,3.5 1,6.5 C1,9.5 3.5,12 6.5,12 C9.5,12 12,9.5 12,6.5 C12,3.5 9.5,1 6,1 z",
                    ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13)
                };
                icon.Icons.Add(path2);
                icon.Icons.Add(path1);
                return icon;
            }
        }
        /// <summary>
        /// Uses the ArrowDown size (8 × 5) for its view box, so the up and down arrows share
        /// bounds; the outline points span x 0–7 and y 0–4.
        /// </summary>
        public static C1PathIcon ArrowUp
        {
            get
            {
                return new C1PathIcon
                {
                    Data = "M7,8.5 z M0,4 L1.75,4 L3.5,2 L5.25,4 L7,4 L3.5,0 z",
                    ViewBox = new System.Drawing.Rectangle(0, 0, Consts.ArrowDown_GlyphSize.Width, Consts.ArrowDown_GlyphSize.Height)
                };
            }
        }
        public static C1PathIcon ArrowDown
        {
            get
            {
                return new C1PathIcon
                {
                    Data = "M7,8.5 z M0,0 L1.75,0 L3.5,2 L5.25,0 L7,0 L3.5,4 z",
                    ViewBox = new System.Drawing.Rectangle(0, 0, Consts.ArrowDown_GlyphSize.Width, Consts.ArrowDown_GlyphSize.Height)
                };
            }
        }
        public static C1PathIcon ArrowRight
        {
            get
            {
                // The view box starts at (5, 5) and spans 7 × 9, covering x 5–12 and y 5–14, which
                // encloses the triangle's points between x 6.5–10 and y 6–13.
                return new C1PathIcon
                {
                    Data = "M6.5,6 L10,9.5 L6.5,13 z M4,0 z",
                    ViewBox = new System.Drawing.Rectangle(5, 5, Consts.ArrowRight_GlyphSize.Width, Consts.ArrowRight_GlyphSize.Height)
                };
            }
        }
    }
}
