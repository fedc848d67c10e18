using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using C1.Win.InputPanel.Localization;
using C1.Framework;

namespace C1.Win.InputPanel
{
	using Strings = C1.Win.InputPanel.Localization.Strings;

	/// <summary>
	/// Represents a collection of <see cref="InputComponent"/> objects.
	/// </summary>
	[Editor("C1.Win.InputPanel.Design.InputPanelCollectionEditor, C1.Win.InputPanel.5.Design, Version=5.0.20203.468", typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class InputComponentCollection : CollectionBase
	{
		#region • Fields

		private IInputComponent _owner = null;

		#endregion

		#region • Ctors

		/// <summary>
		/// Initializes a new instance of the <see cref="InputComponentCollection"/> class.
		/// </summary>
		internal InputComponentCollection(IInputComponent owner)
		{
			_owner = owner;
		}

		#endregion

		#region • Methods

		internal virtual void SetInputPanel(C1InputPanel inputPanel)
		{
			// A null panel leaves the children's panel as it was; only direct children are
			// updated.
			if (inputPanel != null)
			{
				ArrayList list = InnerList;
				int n = list.Count;
				for (int i = 0; i < n; i++)
				{
					((InputComponent)list[i]).InputPanel = inputPanel;
				}
			}		
		}

		#endregion

		#region • Public Properties

		/// <summary>
		/// Gets the <see cref="InputComponent"/> associated with the specified index.
		/// </summary>
		public InputComponent this[int index]
		{
			get
			{
				return ((InputComponent)(this.List[index]));
			}
			set
			{
				// Goes through List so validation and the set hooks run.
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="InputComponent"/> component with the specified name.
		/// </summary>
		public InputComponent this[string name]
		{
			get
			{
				// Returns null rather than throwing when the name is missing.
				int index = IndexOf(name);
				if (index >= 0)
					return (InputComponent)this.List[index];
				return null;
			}
		}
  
		#endregion

		#region • Public Methods

		/// <summary>
		/// Determines whether the specified item belongs to this collection.
		/// </summary>
		/// <param name="component">The <see cref="InputComponent"/> to locate.</param>
		/// <returns>true if the value is found; otherwise, false.</returns>
		public bool Contains(InputComponent component)
		{
			return this.List.Contains(component);
		}

		/// <summary>
		/// Determines whether the collection contains a component with the specified name.
		/// </summary>
		/// <param name="name">The name to locate.</param>
		/// <returns>true if the <see cref="InputComponent"/> is found; otherwise, false.</returns>
		public bool Contains(string name)
		{
			if (name!=null)
			{
				ArrayList list = InnerList;
				int n = list.Count;
				for (int i = 0; i<n; i++)
				{
					if (name.Equals(((InputComponent)list[i]).Name))
						return true;
				}
			}
			return false;
		}
  
		/// <summary>
		/// Gets the index of a specified <see cref="InputComponent"/>.
		/// </summary>
		/// <param name="component">The <see cref="InputComponent"/> for which the index is returned.</param>
		/// <returns>The index of a specified <see cref="InputComponent"/>. If the <see cref="InputComponent"/> is not found, the return value is -1.</returns>
		public int IndexOf(InputComponent component)
		{
			return this.List.IndexOf(component);
		}
  
		/// <summary>
		/// Gets the index of the object with the specified name.
		/// </summary>
		/// <param name="name">The name of the object for which the index is returned.</param>
		/// <returns>The index of the <see cref="InputComponent"/> with the specified name. If the name is not found, the return value is -1.</returns>
		public int IndexOf(string name)
		{
			if (name != null)
			{
				ArrayList list = InnerList;
				int n = list.Count;
				for (int i = 0; i<n; i++)
				{
					// The first match wins when names repeat; the comparison is case-sensitive. A
					// null name returns -1.
					if (name.Equals(((InputComponent)list[i]).Name))
						return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Adds the given component to the end of this collection.
		/// </summary>
		/// <param name="component">The component to add. Cannot be a null reference (Nothing in Visual Basic).</param>
		public int Add(InputComponent component)
		{
			return this.List.Add(component);
		}
      
		/// <summary>
		/// Adds the given component to the <see cref="InputComponentCollection"/> at the index you specify.
		/// </summary>
		/// <param name="index">The index at which to add the value.</param>
		/// <param name="component">The value to insert. Cannot be a null reference (Nothing in Visual Basic).</param>
		public void Insert(int index, InputComponent component)
		{
			this.List.Insert(index,component);
		}

		/// <summary>
		/// Removes the specified <see cref="InputComponent"/> from the collection.
		/// </summary>
		/// <param name="component">The <see cref="InputComponent"/> to remove. Cannot be a null reference (Nothing in Visual Basic).</param>
		public void Remove(InputComponent component)
		{
			this.List.Remove(component);
		}
      
		/// <summary>
		/// Removes the object with the specified name from the collection.
		/// </summary>
		/// <param name="name">The name of the object to remove.</param>
		public void Remove(string name)
		{
		  // A missing name leaves the collection unchanged.
		  int index = IndexOf(name);
		  if (index >= 0)
			  RemoveAt(index);
		}

		/// <summary>
		/// Clears the collection and optionally disposes of the elements.
		/// </summary>
		public void Clear(bool dispose)
		{
			if (!dispose)
			{
				base.Clear();
				return;
			}
			// An empty collection with dispose set does nothing at all.
			if (this.Count > 0)
			{
				// Copy the items first: after base.Clear the inner list is empty, yet each item
				// must still be disposed. Disposal comes after removal, so the clear hooks see
				// live components.
				var components = (ArrayList)InnerList.Clone();
				base.Clear();

				for (int i = 0; i < components.Count; i++)
				{
					((IComponent)components[i]).Dispose();
				}
			}
		}
      
		#endregion

		#region • Protected Overridden methods

		protected override void OnInsertComplete(int index, Object value)
		{
			InputComponent component = (InputComponent)value;
			component.Owner = _owner;

			// The element list is kept index-aligned with this collection, so each visual element
			// is inserted at the same position as its component.
			ElementList elements = _owner.GetElements();
			if (elements != null)
			{
				((ArrayList)elements).Insert(index, component.XInputElement);
			}

			SiteItem(component);

			this.Refresh();
		}

		protected override void OnRemoveComplete(int index, Object value)
		{
			((InputComponent)value).Owner = null;

			// Removing by index relies on that alignment; an element list out of step would drop
			// the wrong element.
			ElementList elements = _owner.GetElements();
			if (elements != null)
			{
				((ArrayList)elements).RemoveAt(index);
			}
			this.Refresh();
		}

		/// <summary>
		/// The old item loses its owner before the new one takes it, so a component set over itself
		/// still ends up owned.
		/// </summary>
		protected override void OnSetComplete(int index, Object oldValue, Object newValue)
		{
			((InputComponent)oldValue).Owner = null;

			InputComponent component = (InputComponent)newValue;
			component.Owner = _owner;

			ElementList elements = _owner.GetElements();
			if (elements != null)
			{
				// Replaces the element in place; the index is shared with this collection.
				elements[index] = component.XInputElement;
			}

			SiteItem(component);

			this.Refresh();
		}

		/// <summary>
		/// Owners are cleared here because the items are no longer reachable once the list is
		/// emptied.
		/// </summary>
		protected override void OnClear()
		{
			ArrayList list = this.InnerList;
			int n = list.Count;
			for (int i = n-1; i>= 0; i--)
				((InputComponent)list[i]).Owner = null;
		}

		/// <summary>
		/// Runs after the list is empty, so only the element list and theme are left to reset.
		/// </summary>
		protected override void OnClearComplete()
		{
			ElementList elements = _owner.GetElements();
			if (elements != null)
			{
				((ArrayList)elements).Clear();
			}
			this.Refresh();
		}

		protected override void OnValidate(Object value)
		{
			// A null value also fails this test, so null items are rejected with an
			// ArgumentException.
			if (!(value is InputComponent))
				throw new ArgumentException(Strings.NotDerivedFromInputComponent, "item");
		}

		#endregion

		#region • Internal Methods

		internal void SiteItem(InputComponent component)
		{
			// Sites a component only if it is not already sited and the owner is not initializing;
			// otherwise it is left unsited.
			if (component.Site==null && !_owner.Initializing)
			{
				IContainer container = _owner.Container;
				if (container!=null)
				{
					// The name is made unique within the container from the component's ID, so
					// adding the same type twice does not clash.
					container.Add(component, InputUtil.CreateUniqueName(container, component.ID));
				}
			}
		}

		internal void UpdateCultureInfo()
		{
			ArrayList list = this.InnerList;
			int n = list.Count;
			for (int i = 0; i<n; i++)
			{
				InputComponent component = ((InputComponent)list[i]);
				component.XInputElement.UpdateCultureInfo();

				// Recurses into nested collections so drop-down items get the change too.
				InputComponentCollection components = component.GetComponents();
				if (components!=null && components.Count>0)
					components.UpdateCultureInfo();
			}
		
		}

		internal void UpdateReadOnly()
		{
			ArrayList list = this.InnerList;
			int n = list.Count;
			for (int i = 0; i<n; i++)
			{
				InputComponent component = ((InputComponent)list[i]);
				component.UpdateReadOnly();

				InputComponentCollection components = component.GetComponents();
				if (components!=null && components.Count>0)
					components.UpdateReadOnly();
			}
		}

		internal void Refresh()
		{
			// update DropDown
			InputDropDown inputDropDown = _owner as InputDropDown;
			// A drop-down only marks its options stale to force a theme refresh; the panel theme
			// is not reapplied then.
			if (inputDropDown != null)
			{
				inputDropDown.XInputElement.OptionsRefreshed = false;//force theme refreshed
				return;
			}
			// update InputPanel
			var inputPanel = InputPanel;
			if(inputPanel != null)
				inputPanel.ReapplyTheme();
		}

		#endregion

		#region • Internal Properties

		internal IInputComponent Owner
		{
			get
			{
				return _owner;
			}
		}

		internal C1InputPanel InputPanel
		{
			get
			{
				// The owner is either the panel itself or a component that knows its panel.
				var panel = _owner as C1InputPanel;
				if (panel == null)
				{
					var component = _owner as InputComponent;
					if (component != null)
						panel = component.InputPanel;
				}

				return panel;
			}
		}

		#endregion
	}
}
