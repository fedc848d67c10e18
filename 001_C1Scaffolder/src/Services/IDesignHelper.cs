namespace C1.Scaffolder.Services
{
    /// <summary>
    /// Tells the component models whether their configuration dialog is open.
    /// </summary>
    internal interface IDesignHelper
    {
        bool IsDesignTime { get; set; }
    }
}
