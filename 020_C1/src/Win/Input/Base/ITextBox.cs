/*
 * Internal text box contract that extends ITextBoxBase with the WinForms text box settings. These
 * cover alignment, scroll bars, password masking, casing, auto-complete and Return-key handling,
 * plus a TextAlignChanged event and a Paste that takes its text as an argument.
 */
using System;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input.Base
{
    internal interface ITextBox : ITextBoxBase
    {
        HorizontalAlignment TextAlign { get; set; }

        ScrollBars ScrollBars { get; set; }

        char PasswordChar { get; set; }

        CharacterCasing CharacterCasing { get; set; }

        AutoCompleteStringCollection AutoCompleteCustomSource { get; set; }

        AutoCompleteSource AutoCompleteSource { get; set; }

        AutoCompleteMode AutoCompleteMode { get; set; }

        bool UseSystemPasswordChar { get; set; }

        bool AcceptsReturn { get; set; }

        event EventHandler TextAlignChanged;

        void Paste(string text);
    }
}
