/*
 * Adds nothing to the component proxy designer; all behavior is inherited.
 */
using Microsoft.VisualStudio.WinForms.RemoteClient.Designers;

namespace C1.Win.Design.Client.Designers.Generic
{
	internal class C1ComponentProxyDesigner : ComponentProxyDesigner
	{
	}
}
