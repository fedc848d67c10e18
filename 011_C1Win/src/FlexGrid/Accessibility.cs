/*
 * Exposes the outline expand/collapse button of a grid cell to assistive technology in two ways:
 * through the Windows Forms AccessibleObject model and through UI Automation provider interfaces.
 * Each class stores only its parent cell object and a row and column index. On every call it
 * resolves the grid through the parent and the tree node through grid.Rows[row].Node, so its
 * answers follow the grid's current state. The default action and the UIA Invoke both toggle that
 * node's Expanded flag. Bounds come from the grid tree's button rectangle, converted to screen
 * coordinates.
 */
using System;
using System.Windows.Automation;
using Accessible = System.Windows.Forms.AccessibleObject;
using AccessibleRole = System.Windows.Forms.AccessibleRole;
using AccessibleStates = System.Windows.Forms.AccessibleStates;
using Uia = System.Windows.Automation.Provider;

namespace C1.Win.FlexGrid
{
#region AccessibleObject
	#region TreeButtonAccessibleObject
	/// <summary>
	/// Accessible child of a cell accessible object that represents the outline button drawn in
	/// that cell.
	/// </summary>
	internal class TreeButtonAccessibleObject : Accessible
	{
#region Construction
		/// <summary>
		/// These are assigned once in the constructor and never changed. The row index drives the
		/// name, the node lookup and the bounds.
		/// </summary>
		private CellAccessibleObject    _parent;
		private int                     _rowIndex;
		private int                     _columnIndex;

		internal TreeButtonAccessibleObject(
			CellAccessibleObject parent, int rowIndex, int columnIndex)
		{
			_parent = parent;
			_rowIndex = rowIndex;
			_columnIndex = columnIndex;
		}
#endregion

#region Accessible Members
		public override Accessible Parent
		{
			get { return _parent; }
		}

		public override string Name
		{
			// Only the row index appears in the name; the column is left out. For example, row 3
			// gives "Row 3 outline button".
			get		{ return String.Format("Row {0} outline button", _rowIndex); }
		}

		public override AccessibleRole Role
		{
			get { return AccessibleRole.OutlineButton; }
		}

		public override AccessibleStates State
		{
			get
			{
				AccessibleStates state = AccessibleStates.Default;
				// Default is always combined with exactly one of Expanded or Collapsed. A row with
				// no node reports Collapsed, because IsExpanded returns false in that case.
				state |= IsExpanded ? AccessibleStates.Expanded : AccessibleStates.Collapsed;
				return state;
			}
		}

		public override System.Drawing.Rectangle Bounds
		{
			get
			{
				// The result is empty when the grid or its tree is missing. Otherwise the button
				// rectangle, which is in grid client coordinates, is mapped to the screen.
				C1FlexGridBase grid = Grid;
				if (grid == null)
					return System.Drawing.Rectangle.Empty;
				GridTree tree = grid.Tree;
				if (tree == null)
					return System.Drawing.Rectangle.Empty;
				System.Drawing.Rectangle rc = tree.GetButtonRect(_rowIndex, _columnIndex);
				return grid.RectangleToScreen(rc);
			}
		}

		public override string Value
		{
			// "-" means the node is expanded and "+" means it is collapsed or there is no node,
			// matching the usual outline glyphs.
			get { return IsExpanded ? "-" : "+"; }
		}

		public override string DefaultAction
		{
			get { return IsExpanded ? "Collapse" : "Expand"; }
		}

		public override void DoDefaultAction()
		{
			// A row without a node does nothing. Each Node read walks the grid again, so both
			// reads below resolve the same row.
			if (Node == null)
				return;
			Node.Expanded = !Node.Expanded;
		}
#endregion

#region Implementation
		internal C1FlexGridBase Grid
		{
			get { return _parent?.Grid; }
		}

		private Node Node
		{
			get
			{
				// The result is null if the parent, the grid, its rows or the row itself is null.
				var rows = Grid?.Rows;
				Row row = (rows == null) ? null : rows[_rowIndex];
				return row?.Node;
			}
		}

		private bool IsExpanded
		{
			get
			{
				Node node = Node;
				return node == null ? false : node.Expanded;
			}
		}
#endregion
	}	// class TreeButtonAccessibleObject
	#endregion TreeButtonAccessibleObject
#endregion AccessibleObject

#region UI Automation
	#region TreeButtonUiaElement
	/// <summary>
	/// UI Automation counterpart of the accessible object above. It is a leaf fragment under the
	/// cell element and supports only the Invoke pattern.
	/// </summary>
	internal class TreeButtonUiaElement :
        Uia.IRawElementProviderFragment,
        Uia.IRawElementProviderSimple,
        Uia.IInvokeProvider
	{
		private CellUiaElement _parent;
		private int _rowIndex;
		private int _columnIndex;

		internal TreeButtonUiaElement(
			CellUiaElement parent, int rowIndex, int columnIndex)
		{
			_parent = parent;
			_rowIndex = rowIndex;
			_columnIndex = columnIndex;
		}

		object Uia.IRawElementProviderSimple.GetPatternProvider(int patternId)
		{
			// The invoke pattern is served by this element, which implements IInvokeProvider.
			if (patternId == InvokePatternIdentifiers.Pattern.Id)
				return this;
			return null;
		}

		object Uia.IRawElementProviderSimple.GetPropertyValue(int propertyId)
		{
			// Only the name, the control type and the enabled state are answered here. IsEnabled
			// follows grid.Enabled and is false when there is no grid. Returning null for any
			// other property leaves it to UI Automation defaults.
			if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
				return Name;
			else if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
				return ControlType.Custom.Id;
			else if (propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id)
            {
                var grid = Grid;
                return grid == null ? false : grid.Enabled;
            }
			else
				return null;
		}

        Uia.ProviderOptions Uia.IRawElementProviderSimple.ProviderOptions
        {
            get { return Uia.ProviderOptions.UseComThreading |
                Uia.ProviderOptions.ServerSideProvider; }
        }

        Uia.IRawElementProviderSimple Uia.IRawElementProviderSimple.HostRawElementProvider
        {
            get { return null; }
        }

        Uia.IRawElementProviderFragment Uia.IRawElementProviderFragment.Navigate(
			Uia.NavigateDirection direction)
		{
            // Only the parent can be reached; there are no siblings or children to navigate to.
            return direction == Uia.NavigateDirection.Parent ? _parent : null;
		}

        int[] Uia.IRawElementProviderFragment.GetRuntimeId()
        {
            // The ID is built from the constant 3 and the row index; for example, row 5 gives {3,
            // 5}.
            return new int[] { 3, _rowIndex };
        }

        Uia.IRawElementProviderSimple[] Uia.IRawElementProviderFragment.GetEmbeddedFragmentRoots()
        {
            return null;
        }

        void Uia.IRawElementProviderFragment.SetFocus()
        {
            C1FlexGridBase grid = Grid;
            if (grid == null)
                return;
            // The grid gets focus first. The current row and column are assigned only when they
            // differ, so no change is raised when the cursor already sits on this cell.
            grid.Focus();
            if (grid.Row != _rowIndex)
                grid.Row = _rowIndex;
            if (grid.Col != _columnIndex)
                grid.Col = _columnIndex;
        }

        System.Windows.Rect Uia.IRawElementProviderFragment.BoundingRectangle
        {
            get
            {
                C1FlexGridBase grid = Grid;
                if (grid == null)
                    return System.Windows.Rect.Empty;
                GridTree tree = grid.Tree;
                if (tree == null)
                    return System.Windows.Rect.Empty;
                // Same computation as the accessible Bounds, repackaged as a WPF Rect of doubles.
                // It is empty when the grid or tree is missing.
                System.Drawing.Rectangle rc = tree.GetButtonRect(_rowIndex, _columnIndex);
                System.Drawing.Rectangle rcScreen = grid.RectangleToScreen(rc);
                return new System.Windows.Rect((double)rcScreen.X, (double)rcScreen.Y,
                    (double)rcScreen.Width, (double)rcScreen.Height);
            }
        }

        public Uia.IRawElementProviderFragmentRoot FragmentRoot
        {
            get { return _parent; }
        }

        void Uia.IInvokeProvider.Invoke()
        {
            if (Node == null)
                return;
            // Same toggle as DoDefaultAction: it does nothing without a node and otherwise flips
            // Expanded.
            Node.Expanded = !Node.Expanded;
        }

        #region Implementation
        private C1FlexGridBase Grid
        {
            get { return _parent?.Grid; }
        }

        private string Name
        {
            get { return string.Format("Row {0} outline button", _rowIndex); }
        }

        private Node Node
        {
            get
            {
                var rows = Grid?.Rows;
                Row row = (rows == null) ? null : rows[_rowIndex];
                return row?.Node;
            }
        }
        #endregion
    }	// class TreeButtonUiaElement
	#endregion TreeButtonUiaElement
#endregion UI Automation
} // namespace C1.Win.FlexGrid
