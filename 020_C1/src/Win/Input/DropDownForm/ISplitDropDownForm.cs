/*
 * Drop-down form for split buttons, populated from a sequence of split button items.
 */
using System;
using System.Collections.Generic;

#nullable disable
namespace C1.Win.Input.DropDownForm
{
    internal interface ISplitDropDownForm : IDropDownForm, IDisposable
    {

        void Populate(IEnumerable<ISplitButtonItem> items);
    }
}
