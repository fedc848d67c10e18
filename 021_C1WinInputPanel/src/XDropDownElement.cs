using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// The element of a drop-down component; its options are put into the control again when marked
	/// stale.
	/// </summary>
	internal class XDropDownElement : XInputElement
	{
		public XDropDownElement(InputDropDown component, Control control) : base(component, control)
		{
		}

		/// <summary>Gets or sets a value indicating whether the control shows the current options.</summary>
		public bool OptionsRefreshed { get; set; }

		public override void Layout(System.Drawing.Graphics g)
		{
			if (!OptionsRefreshed)
			{
				OptionsRefreshed = true;
				((InputDropDown)Component).RefreshOptions();
			}
			base.Layout(g);
		}
	}
}
