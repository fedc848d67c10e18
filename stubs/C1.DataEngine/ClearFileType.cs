// Stand-in for C1.DataEngine's ClearFileType: what clearing a table or query removes.
namespace C1.DataEngine
{
    /// <summary>
    /// What <see cref="Workspace.Clear"/> removes of a table or query.
    /// </summary>
    public enum ClearFileType
    {
        /// <summary>Only the rows file; the table stays in the metadata, empty.</summary>
        Data,
        /// <summary>The rows file and the table's entry in the metadata.</summary>
        All
    }
}
