using System.Windows.Forms;

#pragma warning disable IDE0079
#pragma warning disable 1591
#pragma warning restore IDE0079

namespace C1.Win.Design.Server.Designers.Generic
{
    /// <summary>
    /// Base designer for the C1 controls of type <typeparamref name="T"/>; the designers cast
    /// <see cref="System.Windows.Forms.Design.ControlDesigner.Control"/> to the base class they work with.
    /// </summary>
    public class C1ControlDesigner<T> : C1ControlDesigner where T : Control
    {
    }
}
