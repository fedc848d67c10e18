using C1.Win.Design.Client.Designers.Generic;

namespace C1.Win.Design.Client.Designers.FlexGrid
{
	/// <summary>
	/// Client designer of the grid; the server's C1FlexGridDesigner does the grid's design work.
	/// </summary>
	internal class C1FlexGridProxyDesigner : C1ControlProxyDesigner
	{
	}
}
