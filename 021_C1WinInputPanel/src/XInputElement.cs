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

		public override void Layout(System.Drawing.Graphics g)
		{
			if (IsDirty)
			{
				var control = Control;
				if (control != null)
				{
					if (_component.Width > 0)
						control.Width = _component.Width;
					control.Height = control.PreferredSize.Height > 0 && _component.UsePreferredHeight ? control.PreferredSize.Height : control.Height;
					if (control is Label && _component.Width <= 0)
						control.Width = control.PreferredSize.Width;
					SetSize(control.Size);
				}
				SetDirty(false);
			}
		}
	}
}
