using System.ComponentModel;
using C1.Scaffolder.Models.Input;

namespace C1.Web.Mvc
{
    /// <summary>
    /// The design model of an input control, which can edit a property of a model.
    /// </summary>
    internal class FormInput : Component
    {
        public FormInput(string name)
            : base(name)
        {
            ValueBinding = new InputValueBinding();
        }

        [Browsable(false)]
        public InputValueBinding ValueBinding { get; private set; }
    }
}
