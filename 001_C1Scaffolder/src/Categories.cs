namespace C1.Scaffolder
{
    /// <summary>
    /// The categories of the Add New Scaffolded Item dialog the generator is listed under.
    /// </summary>
    public static class Categories
    {
        public const string Common = "Common";
        public const string MvcController = "MVC/Controller";
        public const string MvcView = "MVC/View";
        public const string Other = "Other";
    }
}
