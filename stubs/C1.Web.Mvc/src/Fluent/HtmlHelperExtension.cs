// Stand-in for C1.Web.Mvc.Fluent's HtmlHelperExtension: Html.C1(), the controls' entry in a view.
using System.Web.Mvc;

namespace C1.Web.Mvc.Fluent
{
    /// <summary>
    /// The entry of the controls in a view.
    /// </summary>
    public static class HtmlHelperExtension
    {
        /// <summary>
        /// Gets the factory of the controls' builders.
        /// </summary>
        public static ControlBuilderFactory C1(this HtmlHelper helper)
        {
            return new ControlBuilderFactory(helper);
        }
    }
}
