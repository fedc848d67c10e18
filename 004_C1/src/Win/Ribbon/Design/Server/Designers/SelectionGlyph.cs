/*
 * Glyph bound to a SelectionBehavior that draws nothing and returns Cursor.Current from every hit
 * test, so it leaves the cursor unchanged.
 */
using Microsoft.VisualStudio.Windows.Forms.Design.Behavior;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon.Design.Server.Designers
{
    class SelectionGlyph : Glyph
    {
        public SelectionGlyph(SelectionBehavior behavior)
            : base(behavior)
        {

        }

        public override Cursor GetHitTest(Point p)
        {
            return Cursor.Current;
        }

        public override void Paint(PaintEventArgs pe)
        {

        }

    }
}
