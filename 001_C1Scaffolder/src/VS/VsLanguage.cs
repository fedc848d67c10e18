namespace C1.Scaffolder.VS
{
    /// <summary>
    /// The language of a project, told by its project file's extension.
    /// </summary>
    internal enum VsLanguage
    {
        CSharp,
        Vb
    }
}
