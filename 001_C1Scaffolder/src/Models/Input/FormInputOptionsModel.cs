using System;
using C1.Web.Mvc;

namespace C1.Scaffolder.Models.Input
{
    /// <summary>
    /// The options of an input control.
    /// </summary>
    internal class FormInputOptionsModel : DataBoundOptionsModel
    {
        public FormInputOptionsModel(IServiceProvider serviceProvider, FormInput input)
            : base(serviceProvider, input)
        {
        }

        public FormInput Input
        {
            // The constructor accepts only a FormInput, so this cast holds.
            get { return (FormInput)Component; }
        }
    }
}
