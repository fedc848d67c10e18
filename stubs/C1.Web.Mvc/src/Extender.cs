// Stand-in for C1.Web.Mvc's Extender: the base of the client features (filter, group panel) added to a control.
namespace C1.Web.Mvc
{
    /// <summary>
    /// Adds a feature to a control on the client; its public properties are its options there.
    /// </summary>
    public abstract class Extender
    {
    }
}
