using C1.Win.Design.Client.Designers.Generic;

namespace C1.Win.Design.Client.Designers.Ribbon
{
	/// <summary>
	/// Client designer of the ribbon; the server's C1RibbonDesigner does the ribbon's design work.
	/// </summary>
	internal class C1RibbonProxyDesigner : C1ControlProxyDesigner
	{
	}
}
