/*
 * Exposes a slice of a RenderValue's Text as a text fragment, starting at FirstCharIndex and
 * running Length characters, or to the end when Length is negative. HasText guards GetText, and
 * GetText feeds the layout, which is styled from the object's Style. RenderArea is a container
 * whose CreateSame returns a fresh empty instance.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using C1.Win.Document.Util;
using C1.Win.Interop;

namespace C1.Win.Document
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class RenderValueFragment : RenderTextFragment
    {
        public RenderValueFragment(RenderValue renderObject)
            : base(renderObject)
        {
        }

        /// <summary>
        /// Left empty, so a hit on this fragment adds nothing to hti.
        /// </summary>
        protected override void CalcHitTest(HitTestInfo hti, C1TextLayout.HitTestInfo tlht)
        {
        }

        protected override void InternalBuildTextLayout(C1.Win.Document.Util.C1TextLayout tl)
        {
            String text = GetText();
            // An empty slice adds no text run at all to the layout.
            if (String.IsNullOrEmpty(text))
                return;

            C1.Win.Document.Util.C1TextFormat tf = new C1.Win.Document.Util.C1TextFormat();
            tf.BackColor = C1Colors.Transparent;
            Style s = RenderObject.Style;
            tf.Culture = s.Culture;
            tf.FontName = s.FontName;
            tf.FontSize = s.FontSize;
            tf.FontStretch = s.FontStretch;
            tf.FontStyle = s.FontStyle;
            tf.FontWeight = s.FontWeight;
            tf.ForeColor = s.ForeColor;
            tf.TextDecoration = s.TextDecoration;
            tl.AddText(text, (C1.Win.Document.Util.IC1TextFormat)tf);
        }

        public override bool HasText()
        {
            // Example: with Text "abc" and FirstCharIndex 3, this is false, so GetText returns an
            // empty string even when Length is nonzero.
            return  Length != 0 &&
                    !String.IsNullOrEmpty(RenderObject.Text) &&
                    FirstCharIndex < RenderObject.Text.Length;
        }

        public override RenderFragment CreateSame()
        {
            return new RenderValueFragment(RenderObject);
        }

        public override string GetText()
        {
            if (!HasText())
                return String.Empty;
            // Example: Text "hello", FirstCharIndex 2 and Length -1 give "llo".
            if (Length < 0)
                return RenderObject.Text.Substring(FirstCharIndex);
            return RenderObject.Text.Substring(FirstCharIndex, Length);
        }

        public RenderValue RenderObject
        {
            get { return (RenderValue)base.RenderObject; }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class RenderArea : RenderContainer
    {
        public override object CreateSame()
        {
            return new RenderArea();
        }
    }
}
