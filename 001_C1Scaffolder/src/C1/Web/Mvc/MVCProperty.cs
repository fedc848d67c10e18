namespace C1.Web.Mvc
{
    /// <summary>
    /// One setting of a control as it was found in a view: its name and its text there.
    /// </summary>
    public class MVCProperty
    {
        internal MVCProperty(string name, string value, bool needTextEditor)
        {
            Name = name;
            Value = value;
            NeedTextEditor = needTextEditor;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The text as written: a quoted string keeps its quotes in a code block.
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// True when the value is an expression (such as @Model.Items) that no editor but plain text can show.
        /// </summary>
        public bool NeedTextEditor { get; private set; }

        /// <summary>
        /// Replaces the text written back for this setting.
        /// </summary>
        public void AdjustRenderedText(object text)
        {
            Value = text == null ? string.Empty : text.ToString();
        }
    }
}
