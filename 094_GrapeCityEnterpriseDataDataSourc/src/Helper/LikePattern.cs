using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Abstraction.Helper
{
    /// <summary>
    /// Turns a LIKE pattern into a regular expression: % matches any run of characters, _ one
    /// character; case is ignored.
    /// </summary>
    public static class LikePattern
    {
        public static Regex ToRegex(string pattern)
        {
            var sb = new StringBuilder("^");
            foreach (char c in pattern)
            {
                sb.Append(c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()));
            }
            return new Regex(sb.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
