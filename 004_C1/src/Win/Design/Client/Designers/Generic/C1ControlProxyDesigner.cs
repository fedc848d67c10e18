/*
 * Extends the control proxy designer with a typed C1ControlAspect, read from the proxy once base
 * initialization has run.
 */
using Microsoft.VisualStudio.WinForms.RemoteClient.Designers;
using System.ComponentModel;

namespace C1.Win.Design.Client.Designers.Generic
{
	internal class C1ControlProxyDesigner : ControlProxyDesigner
	{
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			// A proxy without this aspect is not an error; Aspect simply stays null.
			if (!Proxy.TryGetAspect(out C1.Win.Design.Client.Proxies.Generic.C1ControlAspect aspect))
			{
				return;
			}

			Aspect = aspect;
		}

		public C1.Win.Design.Client.Proxies.Generic.C1ControlAspect Aspect
		{
			get;
			private set;
		}
	}
}
