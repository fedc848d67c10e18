using System;
using System.Linq;
using C1.Web.Mvc.Sheet;

namespace C1.Scaffolder.Models.Sheet
{
    /// <summary>
    /// The options of a FlexSheet control; every bound sheet needs its model class and data context.
    /// </summary>
    internal class FlexSheetOptionsModel : DataBoundOptionsModel
    {
        public FlexSheetOptionsModel(IServiceProvider serviceProvider, C1.Web.Mvc.FlexSheet flexSheet)
            : base(serviceProvider, flexSheet)
        {
        }

        public override bool IsValid
        {
            get
            {
                return base.IsValid && ((C1.Web.Mvc.FlexSheet)Component).AppendedSheets.OfType<BoundSheet<object>>()
                    .All(s => !string.IsNullOrEmpty(s.ModelClass) && !string.IsNullOrEmpty(s.DataContext));
            }
        }

        /// <summary>
        /// Tells the dialog to read IsValid again after a sheet changed.
        /// </summary>
        public void UpdateIsValid()
        {
            OnIsValidChanged();
        }
    }
}
