using System.ComponentModel;
using C1.Framework;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// Base of the items with a list of options (combo box, menu, split button).
	/// </summary>
	public abstract class InputDropDown : InputComponent, IInputComponent
	{
		private readonly InputComponentCollection _items;

		/// <summary>Initializes a new instance of the <see cref="InputDropDown"/> class.</summary>
		protected InputDropDown()
		{
			_items = new InputComponentCollection(this);
		}

		/// <summary>Gets the options.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public InputComponentCollection Items
		{
			get { return _items; }
		}

		internal new XDropDownElement XInputElement
		{
			get { return (XDropDownElement)base.XInputElement; }
		}

		internal override XInputElement CreateElement()
		{
			return new XDropDownElement(this, CreateControl());
		}

		internal override InputComponentCollection GetComponents()
		{
			return _items;
		}

		/// <summary>Marks the options shown stale, after an option's text changed.</summary>
		internal void OptionsChanged()
		{
			XInputElement.OptionsRefreshed = false;
			XInputElement.SetDirty(true);
		}

		/// <summary>Puts the options into the control.</summary>
		internal abstract void RefreshOptions();

		ElementList IInputComponent.GetElements()
		{
			return null;
		}

		bool IInputComponent.Initializing
		{
			get { return InputPanel != null && ((IInputComponent)InputPanel).Initializing; }
		}

		IContainer IInputComponent.Container
		{
			get { return Site?.Container; }
		}
	}
}
