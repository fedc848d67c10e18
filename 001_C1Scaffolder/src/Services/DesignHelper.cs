namespace C1.Scaffolder.Services
{
    /// <summary>
    /// Set while the configuration dialog is open.
    /// </summary>
    internal class DesignHelper : IDesignHelper
    {
        public bool IsDesignTime { get; set; }
    }
}
