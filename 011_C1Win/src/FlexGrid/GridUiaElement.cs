using System;
using System.Windows.Automation;
using Uia = System.Windows.Automation.Provider;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The UI Automation root of the grid: a data grid whose first child is the cursor cell.
	/// </summary>
	internal class GridUiaElement : Uia.IRawElementProviderFragmentRoot
	{
		internal GridUiaElement(C1FlexGridBase grid)
		{
			Grid = grid;
		}

		internal C1FlexGridBase Grid { get; private set; }

		object Uia.IRawElementProviderSimple.GetPatternProvider(int patternId)
		{
			// No control patterns are offered; clients get only properties and navigation.
			return null;
		}

		object Uia.IRawElementProviderSimple.GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
				return Grid.Name;
			if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
				return ControlType.DataGrid.Id;
			if (propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id)
				return Grid.Enabled;
			// Null tells UI Automation the property is not supported here.
			return null;
		}

		Uia.ProviderOptions Uia.IRawElementProviderSimple.ProviderOptions
		{
			// UseComThreading has UI Automation follow COM threading rules for calls into this
			// provider.
			get { return Uia.ProviderOptions.UseComThreading | Uia.ProviderOptions.ServerSideProvider; }
		}

		Uia.IRawElementProviderSimple Uia.IRawElementProviderSimple.HostRawElementProvider
		{
			get { return null; }
		}

		Uia.IRawElementProviderFragment Uia.IRawElementProviderFragment.Navigate(Uia.NavigateDirection direction)
		{
			// The only child is the cursor cell, as both first and last child. Without a cursor
			// the grid has no children.
			if ((direction == Uia.NavigateDirection.FirstChild || direction == Uia.NavigateDirection.LastChild) && Grid.Row >= 0 && Grid.Col >= 0)
				return new CellUiaElement(this, Grid.Row, Grid.Col);
			return null;
		}

		int[] Uia.IRawElementProviderFragment.GetRuntimeId()
		{
			return null;
		}

		Uia.IRawElementProviderSimple[] Uia.IRawElementProviderFragment.GetEmbeddedFragmentRoots()
		{
			return null;
		}

		void Uia.IRawElementProviderFragment.SetFocus()
		{
			Grid.Focus();
		}

		System.Windows.Rect Uia.IRawElementProviderFragment.BoundingRectangle
		{
			get
			{
				System.Drawing.Rectangle rc = Grid.RectangleToScreen(Grid.ClientRectangle);
				return new System.Windows.Rect(rc.X, rc.Y, rc.Width, rc.Height);
			}
		}

		Uia.IRawElementProviderFragmentRoot Uia.IRawElementProviderFragment.FragmentRoot
		{
			get { return this; }
		}

		Uia.IRawElementProviderFragment Uia.IRawElementProviderFragmentRoot.ElementProviderFromPoint(double x, double y)
		{
			// UI Automation passes screen coordinates; they are truncated to int and made
			// client-relative for HitTest.
			var pt = Grid.PointToClient(new System.Drawing.Point((int)x, (int)y));
			HitTestInfo hit = Grid.HitTest(pt);
			// A point off any cell resolves to the grid itself.
			return hit.Row >= 0 && hit.Column >= 0 ? new CellUiaElement(this, hit.Row, hit.Column) : (Uia.IRawElementProviderFragment)this;
		}

		Uia.IRawElementProviderFragment Uia.IRawElementProviderFragmentRoot.GetFocus()
		{
			// Focus is reported on the cursor cell, or null without a cursor.
			return Grid.Row >= 0 && Grid.Col >= 0 ? new CellUiaElement(this, Grid.Row, Grid.Col) : null;
		}
	}
}
