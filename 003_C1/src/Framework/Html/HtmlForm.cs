/*
 * Treats the form tag as a block and supplies the 13-point font that unstyled form controls use by
 * default.
 */
#nullable disable
using System.Drawing;

namespace C1.Framework.Html
{
	// corresponds to form tag
    internal class HtmlForm : HtmlDiv
    {
        #region Overrides
        public override string Tag
        {
            get { return "form"; }
        }

        static public Font GetTextFont()
        {
            return new Font("Courier New", 13F);
        }
        #endregion
    }
}
