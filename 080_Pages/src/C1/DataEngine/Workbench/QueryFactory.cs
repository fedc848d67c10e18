namespace C1.DataEngine.Workbench
{
    /// <summary>
    /// Creates and deletes the queries of a workspace.
    /// </summary>
    public static class QueryFactory
    {
        /// <summary>
        /// The query object for a runtime query; its <c>Query.Execute()</c> runs it and stores the result.
        /// </summary>
        public static dynamic CreateQueryFromRuntimeQuery(Workspace workspace, RuntimeQuery query)
        {
            return new { Query = new Query(workspace, query) };
        }

        /// <summary>
        /// Deletes the query of that name with its result; a name no query has is left alone.
        /// </summary>
        public static void Delete(Workspace workspace, string name)
        {
            if (workspace.QueryExists(name))
            {
                workspace.Clear(name, ClearFileType.All);
            }
        }
    }
}
