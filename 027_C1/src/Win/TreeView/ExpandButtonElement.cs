/*
 * Draws the expand/collapse glyph of a tree row as a check box whose checked state tracks the
 * owning node's Expanded flag, taking its images from the node's tree model.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using C1.Framework;

namespace C1.Win.TreeView
{
    internal class ExpandButtonElement : CheckBoxElement
    {
        public ExpandButtonElement(C1TreeNode owner, TreeRow row)
            : base(owner)
        {
            RowOwner = row;
        }

        public override Image GetCheckboxImage(System.Windows.Forms.VisualStyles.CheckBoxState state)
        {
            return Owner.TreeModel.GetCurrentImageExpandButton(state);
        }

        protected override void OnClick()
        {
            C1TreeNode owner = Owner;
            bool expanded = owner.Expanded;

            // Expansion follows the box's pre-toggle state; Checked changes only if the node
            // really changed, so a refused expand leaves the glyph unchanged.
            owner.Expanded = !Checked;

            if (owner.Expanded != expanded)
                Checked = owner.Expanded;
        }

        public override bool IsEnabled
        {
            // Disabled whenever any ancestor is disabled.
            get { return Enabled && (Parent == null || Parent.IsEnabled); }
        }

        public override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Repaint so the image for the new hover state is drawn.
            Invalidate();
        }
        public override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Invalidate();
        }

        public TreeRow RowOwner
        {
            get; 
            private set; 
        }

        public C1TreeNode Node
        {
            get { return Owner; }
        }

        public void Expand()
        {
            Owner.Expanded = true;
        }
    }
}
