/*
 * Shows a node cell's value as a check box and writes a toggled state back to the node. SetValue
 * maps a bool or CheckState value onto the box. Mouse presses reach the base handling only when
 * they fall inside the first child's bounds while the element is enabled. A click then runs the
 * tree model's begin-edit and end-edit steps around the toggle, using the column index of the
 * enclosing NodeCellPresenter found up the parent chain.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.TreeView
{
    internal class CheckBoxPresenterElement: CheckBoxElement, ICellContentPresenter, C1.Framework.IToolTipElement
    {
        public CheckBoxPresenterElement()
            : base(null)
        {
            HitTestable = false;
            Focusable = true;
            ShowFocusRectangle = true;
            Style.Padding = new C1.Framework.Thickness(1, 3, 1, 5);
        }

        public C1TreeNode Node
        {
            get => Owner;
            set => Owner = value;
        }

        private bool HitTestContent(Point point) 
        {
            return ((XView)HostControl).GetBounds(Children[0]).Contains(point) && IsEnabled;
        }

        public void SetStyle(TreeNodeCellStyles styles)
        {
            Style.HorizontalAlignment = TreeNodeCellStyles.FromHorizontalAlignment(styles.HorizontalAlign);
            Style.VerticalAlignment = TreeNodeCellStyles.FromVerticalAlignment(styles.VerticalAlign);
        }

        /// <summary>
        /// Any other value, null included, shows as unchecked.
        /// </summary>
        public void SetValue(object value)
        {
            if (value is bool)
            {
                Checked = (bool)value;
            }
            else if (value is CheckState)
            {
                CheckState = (CheckState)value;
            }
            else
            {
                Checked = false;
            }
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            if (HitTestContent(e.Location))
            {
                base.OnMouseDown(e);
            }
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            if (HitTestContent(e.Location))
            {
                base.OnMouseUp(e);
            }
        }

        protected override void OnClick()
        {
            // Kept so the box can be put back if the node's value type cannot hold the new state.
            var currentState = CheckState;
            var cellPresenter = (NodeCellPresenter)GetParentOfType(typeof(NodeCellPresenter));
            var presenter = (TreePresenter)cellPresenter.GetParentOfType(typeof(TreePresenter));
            // A missing enclosing TreePresenter or AllowEditing being off stops the click; a node
            // outside a tree model skips the AllowEditing check.
            if (presenter == null || (Node.IsInTreeModel && !Node.TreeModel.AllowEditing))
                return;

            TreeModel model = presenter.Model;
            var cancelEventArgs = new C1TreeViewNodeCellCancelEventArgs();
            cancelEventArgs.ColumnIndex = cellPresenter.ColumnIndex;
            cancelEventArgs.Node = Node;
            model.OnCellBeginEdit(cancelEventArgs);
            // A begin-edit handler can set Cancel to block the toggle entirely.
            if (!cancelEventArgs.Cancel)
            {
                base.OnClick();
                // update node value
                if (CheckState != currentState)
                {
                    object currentValue = Node.GetValue(cellPresenter.ColumnIndex);
                    // The state is stored in the same form as the existing value: a bool gets
                    // Checked, a CheckState gets the full state. Any other type reverts the box,
                    // yet end-edit is still raised.
                    if (currentValue is bool)
                    {
                        Node.SetValue(Checked, cellPresenter.ColumnIndex);
                    }
                    else if (currentValue is CheckState)
                    {
                        Node.SetValue(CheckState, cellPresenter.ColumnIndex);
                    }
                    else
                    {
                        CheckState = currentState;
                    }
                    model.OnCellEndEdit(new C1TreeViewNodeCellEventArgs
                    {
                        ColumnIndex = cellPresenter.ColumnIndex,
                        Node = Node
                    });
                }
            }
        }

        public void SetFormat(string format)
        {
        }
    }
}
