using System;
using System.Windows.Automation;
using Uia = System.Windows.Automation.Provider;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The UI Automation element of a cell: its name and bounds; a node cell of the tree column has the
	/// outline button as its child (and is that button's fragment root).
	/// </summary>
	internal class CellUiaElement : Uia.IRawElementProviderFragmentRoot
	{
		private readonly GridUiaElement _root;
		private readonly int _row, _col;

		internal CellUiaElement(GridUiaElement root, int row, int col)
		{
			_root = root;
			_row = row;
			_col = col;
		}

		internal C1FlexGridBase Grid
		{
			get { return _root.Grid; }
		}

		object Uia.IRawElementProviderSimple.GetPatternProvider(int patternId)
		{
			return null;
		}

		object Uia.IRawElementProviderSimple.GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
				return string.Format("Row {0}, Column {1}", _row, _col);
			if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
				return Grid.IsCellFixed(_row, _col) ? ControlType.HeaderItem.Id : ControlType.DataItem.Id;
			if (propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id)
				return Grid.Enabled;
			return null;
		}

		Uia.ProviderOptions Uia.IRawElementProviderSimple.ProviderOptions
		{
			get { return Uia.ProviderOptions.UseComThreading | Uia.ProviderOptions.ServerSideProvider; }
		}

		Uia.IRawElementProviderSimple Uia.IRawElementProviderSimple.HostRawElementProvider
		{
			// A cell is a fragment inside the grid's tree, not a window, so it has no host
			// provider.
			get { return null; }
		}

		Uia.IRawElementProviderFragment Uia.IRawElementProviderFragment.Navigate(Uia.NavigateDirection direction)
		{
			switch (direction)
			{
				case Uia.NavigateDirection.Parent:
					return _root;
				case Uia.NavigateDirection.FirstChild:
				case Uia.NavigateDirection.LastChild:
					// Only a node row's cell in the tree column has a child. First and last child
					// are that one button, made anew on each call.
					return Grid.Rows[_row].IsNode && _col == Grid.Tree.Column ? new TreeButtonUiaElement(this, _row, _col) : null;
			}
			return null;
		}

		int[] Uia.IRawElementProviderFragment.GetRuntimeId()
		{
			// The id is built from row and column, so the element of a cell gets a new id when
			// rows or columns move.
			return new int[] { 2, _row, _col };
		}

		Uia.IRawElementProviderSimple[] Uia.IRawElementProviderFragment.GetEmbeddedFragmentRoots()
		{
			return null;
		}

		void Uia.IRawElementProviderFragment.SetFocus()
		{
			Grid.Focus();
			Grid.Select(_row, _col);
		}

		System.Windows.Rect Uia.IRawElementProviderFragment.BoundingRectangle
		{
			get
			{
				// GetCellRectDisplay is in client coordinates; UI Automation wants screen
				// coordinates.
				System.Drawing.Rectangle rc = Grid.RectangleToScreen(Grid.GetCellRectDisplay(_row, _col));
				return new System.Windows.Rect(rc.X, rc.Y, rc.Width, rc.Height);
			}
		}

		Uia.IRawElementProviderFragmentRoot Uia.IRawElementProviderFragment.FragmentRoot
		{
			get { return _root; }
		}

		Uia.IRawElementProviderFragment Uia.IRawElementProviderFragmentRoot.ElementProviderFromPoint(double x, double y)
		{
			// Hit testing stops at the cell whatever the point, even over its outline button.
			return this;
		}

		Uia.IRawElementProviderFragment Uia.IRawElementProviderFragmentRoot.GetFocus()
		{
			// Focus queries also stop at the cell itself.
			return this;
		}
	}
}
