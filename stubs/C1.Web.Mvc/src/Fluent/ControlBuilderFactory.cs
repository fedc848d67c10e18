// Stand-in for C1.Web.Mvc.Fluent's ControlBuilderFactory (Html.C1()): the view's factory of the control builders.
using System.Web.Mvc;

namespace C1.Web.Mvc.Fluent
{
    /// <summary>
    /// Creates the builders of the controls in a view: <c>Html.C1()</c>.
    /// </summary>
    public class ControlBuilderFactory
    {
        internal readonly HtmlHelper _helper;

        /// <summary>
        /// Creates the factory for the view's helper.
        /// </summary>
        public ControlBuilderFactory(HtmlHelper helper)
        {
            _helper = helper;
        }

        /// <summary>
        /// Creates the builder that registers the controls' client scripts.
        /// </summary>
        public ScriptsBuilder Scripts()
        {
            return new ScriptsBuilder();
        }
    }
}
