/*
 * Radio button contract with checked state, check alignment, appearance, auto-check and
 * programmatic click, plus change and double-click events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input
{
    interface IRadioButton
    {
        bool Checked { get; set; }

        ContentAlignment CheckAlign { get; set; }

        Appearance Appearance { get; set; }

        bool AutoCheck { get; set; }

        event EventHandler CheckedChanged;

        event MouseEventHandler MouseDoubleClick;

        event EventHandler AppearanceChanged;

        event EventHandler DoubleClick;

        void PerformClick();
    }
}
