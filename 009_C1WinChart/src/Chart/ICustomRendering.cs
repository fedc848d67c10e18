namespace C1.Chart
{
    /// <summary>
    /// A chart element that draws something of its own around its standard rendering.
    /// </summary>
    public interface ICustomRendering
    {
        /// <summary>
        /// Called before the element is drawn.
        /// </summary>
        /// <returns>True to draw the standard rendering as well, false to skip it.</returns>
        bool OnRendering(IRenderEngine engine);

        /// <summary>
        /// Called after the element is drawn.
        /// </summary>
        void OnRendered(IRenderEngine engine);
    }
}
