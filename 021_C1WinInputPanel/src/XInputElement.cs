using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// The element of an input component in the panel: it hosts the component's control and sizes
	/// itself to it.
	/// </summary>
	internal class XInputElement : ControlHostElement
	{
		private readonly InputComponent _component;

		public XInputElement(InputComponent component, Control control) : base(control)
		{
			_component = component;
		}

		/// <summary>Gets the component the element shows.</summary>
		public InputComponent Component
		{
			get { return _component; }
		}

		/// <summary>Re-formats the component's value with the panel's culture.</summary>
		public void UpdateCultureInfo()
		{
			_component.UpdateCultureInfo();
		}

		/// <summary>
		/// The hosted control keeps its own font and colours; as a child of the panel it takes the
		/// panel's unless the component sets its own.
		/// </summary>
		public override void ApplyStyle()
		{
		}

		public override void Layout(System.Drawing.Graphics g)
		{
			if (IsDirty)
			{
				var control = Control;
				if (control != null)
				{
					var size = control.AutoSize ? control.PreferredSize : control.Size;
					if (_component.Width > 0)
						size.Width = _component.Width;
					control.Size = size;
					SetSize(size);
				}
				SetDirty(false);
			}
		}
	}
}
