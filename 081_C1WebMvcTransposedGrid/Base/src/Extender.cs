namespace C1.Web.Mvc
{
    /// <summary>
    /// Adds a feature to a control on the client; its public properties are its options there.
    /// </summary>
    public abstract class Extender
    {
    }
}
