namespace C1.Scaffolder.VS
{
    /// <summary>
    /// A view and the controller, action and area it belongs to.
    /// </summary>
    internal interface IViewDescriptor
    {
        string Name { get; }

        MvcProjectItem ProjectItem { get; }

        string ControllerName { get; }

        string ActionName { get; }

        string AreaName { get; }
    }
}
