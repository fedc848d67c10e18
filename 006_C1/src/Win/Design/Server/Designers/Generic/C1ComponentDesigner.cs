using System.ComponentModel.Design;
using System.Globalization;
using C1.Win.Design.Protocol.Services.Generic;
using WinFormsSurface.Designers;
using WinFormsSurface.Services;

namespace C1.Win.Design.Server.Designers.Generic
{
    /// <summary>
    /// Provides a base class that can act as a designer for some C1 components.
    /// </summary>
    public class C1ComponentDesigner : ComponentDesigner
    {
        internal static string GetAboutVerbCaption(string name)
        {
            // Current culture is used because this is user-facing menu text; the component's type
            // name fills the format placeholder.
            return string.Format(CultureInfo.CurrentCulture, DesignStrings.AboutVerbCaption, name);
        }
    }
}
