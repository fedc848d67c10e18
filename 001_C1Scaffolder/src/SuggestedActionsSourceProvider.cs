using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Operations;
using Microsoft.VisualStudio.Utilities;
using SmartAssembly.Attributes;

namespace C1.Scaffolder
{
    /// <summary>
    /// Exported through MEF for every "text" content type, so each text view in the editor gets an
    /// action source; the actions only show where a supported control is found.
    /// </summary>
    [DoNotObfuscateType]
    [Export(typeof(ISuggestedActionsSourceProvider))]
    [Name("Test Suggested Actions")]
    [ContentType("text")]
    internal class SuggestedActionsSourceProvider : ISuggestedActionsSourceProvider
    {
        public ISuggestedActionsSource CreateSuggestedActionsSource(ITextView textView, ITextBuffer textBuffer)
        {
            // Null is returned when the view or the buffer is missing.
            if (textBuffer == null || textView == null)
                return null;
            return new SuggestedUpdateActionsSource();
        }
    }
}
