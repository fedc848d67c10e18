using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using C1.Scaffolder.VS;
using EnvDTE;

namespace C1.Web.Mvc
{
    /// <summary>
    /// Finds the control at the caret of the active view: a tag helper (&lt;c1-flex-grid ...&gt;) or a Razor
    /// code block (@(Html.C1().FlexGrid()...)), with the span it covers and its settings.
    /// </summary>
    internal class ParserManager
    {
        /// <summary>
        /// Tag names match case-insensitively. The group holds the kebab name after "c1-".
        /// </summary>
        static readonly Regex TagStart = new Regex(@"<c1-([a-z0-9-]+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// Group 1 is set only for the "@(" form, which must then end with its own ")". Group 2 is
        /// the control name.
        /// </summary>
        static readonly Regex CodeStart = new Regex(@"@(\()?\s*Html\s*\.\s*C1\s*\(\s*\)\s*\.\s*(\w+)");
        /// <summary>
        /// Only double-quoted attributes are read. A single-quoted or bare attribute is not taken
        /// as a setting.
        /// </summary>
        static readonly Regex Attribute = new Regex(@"([A-Za-z][\w-]*)\s*=\s*""([^""]*)""");
        /// <summary>
        /// Strings, numbers, true/false and Enum.Member match, so an editor can show them. Anything
        /// else, such as m =&gt; m.Name, needs the text editor.
        /// </summary>
        static readonly Regex Literal = new Regex(@"^(""([^""\\]|\\.)*""|-?\d+(\.\d+)?|true|false|[A-Z]\w*\.[A-Z]\w*)$");

        /// <summary>
        /// Returns null when the active document is not a view of the project or no control holds the caret.
        /// </summary>
        public MVCControl GetMVCControl(IServiceProvider serviceProvider, MvcProject mvcProject)
        {
            var activeItem = mvcProject.ActiveItem;
            if (activeItem == null || !activeItem.IsView)
            {
                return null;
            }

            var dte = (DTE)serviceProvider.GetService(typeof(DTE));
            // Only text documents can be parsed; any other document gives null.
            var document = dte.ActiveDocument.Object("TextDocument") as TextDocument;
            if (document == null)
            {
                return null;
            }

            var text = document.StartPoint.CreateEditPoint().GetText(document.EndPoint);
            // AbsoluteCharOffset is 1-based, and Parse converts it.
            return Parse(text, document.Selection.ActivePoint.AbsoluteCharOffset);
        }

        /// <summary>
        /// Finds the outermost control whose span holds the caret. Offsets are the editor's: 1-based, the caret
        /// standing before the character at its offset.
        /// </summary>
        public static MVCControl Parse(string text, int caretOffset)
        {
            // Offset 1 stands before character 0.
            var caret = caretOffset - 1;
            // Tags are tried before code blocks, so a tag wins when both hold the caret. Matches
            // come in text order, and outer controls start first, so the first hit is the
            // outermost.
            foreach (Match match in TagStart.Matches(text))
            {
                // Later starts cannot hold the caret, so the scan stops.
                if (match.Index > caret)
                {
                    break;
                }

                var control = ParseTag(text, match);
                // EndIndex is 1-based and the caret 0-based, so a caret just after the last
                // character still counts. Controls that cannot be parsed give null and are
                // skipped.
                if (control != null && caret <= control.EndIndex)
                {
                    return control;
                }
            }

            foreach (Match match in CodeStart.Matches(text))
            {
                if (match.Index > caret)
                {
                    break;
                }

                var control = ParseCode(text, match);
                if (control != null && caret <= control.EndIndex)
                {
                    return control;
                }
            }

            return null;
        }

        private static MVCControl ParseTag(string text, Match match)
        {
            var tagName = match.Groups[1].Value;
            // A '>' inside a double-quoted value does not end the start tag.
            var startTagEnd = IndexOutsideQuotes(text, '>', match.Index);
            if (startTagEnd < 0)
            {
                return null;
            }

            var end = startTagEnd;
            string inner = null;
            // A start tag ending in "/>" has no end tag and no inner markup.
            if (text[startTagEnd - 1] != '/')
            {
                // Nested tags of the same name are counted so the matching end tag is found.
                var close = new Regex(@"<(/?)c1-" + Regex.Escape(tagName) + @"(?=[\s/>])", RegexOptions.IgnoreCase);
                var depth = 1;
                // The search starts at the start tag's '>', so the tag itself is not counted
                // again.
                var m = close.Match(text, startTagEnd);
                while (m.Success)
                {
                    // Example: in <c1-x><c1-x></c1-x></c1-x>, the depth after each tag found goes
                    // 2, 1, 0.
                    depth += m.Groups[1].Length == 0 ? 1 : -1;
                    if (depth == 0)
                    {
                        break;
                    }
                    m = m.NextMatch();
                }

                // Without a matching end tag, the control is incomplete and is not offered.
                if (!m.Success)
                {
                    return null;
                }

                // end is the '>' of the end tag. inner is the text between the two tags.
                end = text.IndexOf('>', m.Index);
                inner = text.Substring(startTagEnd + 1, m.Index - startTagEnd - 1);
            }

            // The offsets kept are the editor's 1-based ones.
            var control = new MVCControl(ToPascal(tagName), BlockCodeType.Tag, match.Index + 1, end + 1) { InnerContent = inner };
            // Attributes are read from the start tag only, so nested tags' attributes stay in the
            // inner markup.
            var startTag = text.Substring(match.Index, startTagEnd - match.Index);
            foreach (Match attr in Attribute.Matches(startTag))
            {
                var value = attr.Groups[2].Value;
                // Values starting with "@" are Razor expressions and need the text editor.
                AddProperty(control, ToPascal(attr.Groups[1].Value), value, value.StartsWith("@", StringComparison.Ordinal));
            }

            return control;
        }

        private static MVCControl ParseCode(string text, Match match)
        {
            var name = match.Groups[2].Value;
            // This is the index just after the control name. A generic argument such as <Product>
            // is skipped next.
            var i = match.Index + match.Length;
            if (i < text.Length && text[i] == '<')
            {
                // When the '>' is missing, CloseOf gives -1 and i becomes 0, which the next check
                // rejects.
                i = CloseOf(text, i, '<', '>') + 1;
            }

            // The name must be followed straight away by its argument list, as in FlexGrid().
            if (i <= 0 || i >= text.Length || text[i] != '(')
            {
                return null;
            }

            // The control's own arguments are not kept as a setting.
            var end = CloseOf(text, i, '(', ')');
            var calls = new StringBuilder();
            // A scratch control gathers the settings; the real one is made once the end of the
            // span is known.
            var control = new MVCControl(name, BlockCodeType.Code, 0, 0);
            while (end > 0)
            {
                // Each further ".Name(args)" of the chain is one setting.
                var next = SkipWhite(text, end + 1);
                // Whitespace may stand on both sides of the dot. The chain ends at the first thing
                // that is not ".Name(".
                var call = next < text.Length && text[next] == '.' ? Regex.Match(text.Substring(next + 1), @"^\s*(\w+)\s*\(") : Match.Empty;
                if (!call.Success)
                {
                    break;
                }

                // The match ends on the '(', so this is its index in text. Example: ".Id(" at next
                // 10 gives 10+1+3-1 = 13.
                var open = next + 1 + call.Length - 1;
                var close = CloseOf(text, open, '(', ')');
                // One unclosed call makes the whole control unreadable.
                if (close < 0)
                {
                    return null;
                }

                var args = text.Substring(open + 1, close - open - 1).Trim();
                // Example: Id("grid") is a literal, while Bind(Model) needs the text editor.
                AddProperty(control, call.Groups[1].Value, args, !Literal.IsMatch(args));
                end = close;
            }

            // An unclosed first call leaves end at -1.
            if (end < 0)
            {
                return null;
            }

            if (match.Groups[1].Success)
            {
                // "@(" ends at its own closing parenthesis.
                end = SkipWhite(text, end + 1);
                // Any other text before the closing ')' leaves the block unreadable.
                if (end >= text.Length || text[end] != ')')
                {
                    return null;
                }
            }

            // For "@Html..." without a parenthesis, the span ends at the last call's ')'.
            var result = new MVCControl(name, BlockCodeType.Code, match.Index + 1, end + 1);
            // Copying keeps the keys together with their "#n" suffixes.
            foreach (var property in control.Properties)
            {
                result.Properties.Add(property.Key, property.Value);
            }

            return result;
        }

        private static void AddProperty(MVCControl control, string name, string value, bool needTextEditor)
        {
            // A setting written more than once (such as several columns) keeps every entry.
            var key = name;
            // Example: three Columns calls are keyed Columns, Columns#2 and Columns#3. Keys ignore
            // case, so "columns" collides with "Columns" too.
            for (var n = 2; control.Properties.ContainsKey(key); n++)
            {
                key = name + "#" + n.ToString(CultureInfo.InvariantCulture);
            }

            control.Properties.Add(key, new MVCProperty(name, value, needTextEditor));
        }

        /// <summary>
        /// Index of the bracket closing the one at <paramref name="open"/>, skipping string literals; -1 if none.
        /// </summary>
        private static int CloseOf(string text, int open, char openChar, char closeChar)
        {
            var depth = 0;
            for (var i = open; i < text.Length; i++)
            {
                var c = text[i];
                // Single quotes start a literal only in parentheses. Within '<' '>', only double
                // quotes are skipped.
                if (c == '"' || (c == '\'' && openChar == '('))
                {
                    // An unterminated literal means no closing bracket is found.
                    i = EndOfString(text, i);
                    if (i < 0)
                    {
                        return -1;
                    }
                }
                else if (c == openChar)
                {
                    // The bracket at open brings the depth to 1.
                    depth++;
                }
                else if (c == closeChar && --depth == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        private static int EndOfString(string text, int start)
        {
            var quote = text[start];
            for (var i = start + 1; i < text.Length; i++)
            {
                // A backslash skips the next character, so an escaped quote does not end the
                // string.
                if (text[i] == '\\')
                {
                    i++;
                }
                else if (text[i] == quote)
                {
                    return i;
                }
            }

            return -1;
        }

        private static int IndexOutsideQuotes(string text, char c, int start)
        {
            for (var i = start; i < text.Length; i++)
            {
                // Double-quoted text is skipped whole. An unclosed quote gives -1.
                if (text[i] == '"')
                {
                    i = text.IndexOf('"', i + 1);
                    if (i < 0)
                    {
                        return -1;
                    }
                }
                else if (text[i] == c)
                {
                    return i;
                }
            }

            return -1;
        }

        private static int SkipWhite(string text, int i)
        {
            while (i < text.Length && char.IsWhiteSpace(text[i]))
            {
                i++;
            }

            return i;
        }

        /// <summary>
        /// "flex-grid" gives "FlexGrid".
        /// </summary>
        internal static string ToPascal(string kebab)
        {
            // Empty parts from doubled or outer dashes are dropped: "flex--grid" gives "FlexGrid".
            // The rest of each part keeps its case.
            return string.Concat(kebab.Split('-').Where(s => s.Length > 0).Select(s => char.ToUpperInvariant(s[0]) + s.Substring(1)));
        }
    }
}
