/*
 * Numeric editing contract: the data type, an object-typed increment, enabled shortcut keys, and
 * spinning up or down by the default step or a given one.
 */
using System;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input
{
    internal interface INumericEdit
    {
        Type DataType { get; set; }

        object Increment { get; set; }

        NumericInputKeys NumericInputKeys { get; set; }

        event EventHandler<UpDownButtonClickEventArgs> UpDownButtonClick;

        void SpinUp();

        void SpinUp(object increment);

        void SpinDown();

        void SpinDown(object decrement);
    }
}
