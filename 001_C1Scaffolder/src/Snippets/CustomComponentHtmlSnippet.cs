namespace C1.Scaffolder.Snippets
{
    /// <summary>
    /// The markup of one component, and whether it is a tag helper (which needs its @addTagHelper).
    /// </summary>
    internal class CustomComponentHtmlSnippet
    {
        public CustomComponentHtmlSnippet(string html, bool isTag)
        {
            Html = html;
            IsTag = isTag;
        }

        public string Html { get; private set; }

        public bool IsTag { get; private set; }
    }
}
