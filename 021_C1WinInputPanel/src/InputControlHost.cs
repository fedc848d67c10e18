using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// Shows a control of any kind among the items.
	/// </summary>
	public class InputControlHost : InputComponent
	{
		/// <summary>Initializes a new instance of the <see cref="InputControlHost"/> class.</summary>
		public InputControlHost()
		{
		}

		/// <summary>Initializes a new instance of the <see cref="InputControlHost"/> class hosting a control.</summary>
		public InputControlHost(Control control)
		{
			XInputElement.Control = control;
		}

		internal override Control CreateControl()
		{
			return null;
		}

		/// <summary>Gets or sets the hosted control.</summary>
		[DefaultValue(null)]
		public new Control Control
		{
			get { return XInputElement.Control; }
			set
			{
				XInputElement.Control = value;
				XInputElement.SetDirty(true);
			}
		}
	}
}
