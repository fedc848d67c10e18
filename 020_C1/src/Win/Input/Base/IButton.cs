/*
 * Extends the WinForms IButtonControl contract with a settable AutoSizeMode.
 */
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input.Base
{
    interface IButton : IButtonControl
    {
        AutoSizeMode AutoSizeMode { get; set; }
    }
}
