using C1.Win.Design.Client.Designers.Generic;

namespace C1.Win.Design.Client.Designers.InputPanel
{
	/// <summary>
	/// Client designer of the input panel; the server's C1InputPanelDesigner does the panel's design work.
	/// </summary>
	internal class C1InputPanelProxyDesigner : C1ControlProxyDesigner
	{
	}
}
