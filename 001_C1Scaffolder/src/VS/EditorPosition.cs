namespace C1.Scaffolder.VS
{
    /// <summary>
    /// Where scaffolded content goes in a document.
    /// </summary>
    internal enum EditorPosition
    {
        StartOfDocument,
        EndOfDocument,

        /// <summary>
        /// Where the selection stands.
        /// </summary>
        Caret
    }
}
