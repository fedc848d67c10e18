/*
 * Disposable drop-down form contract. It exposes visibility, disposal state and its XView, applies
 * a style at a given DPI, handles clicked elements, and offers open and close operations.
 */
using System;
using System.Windows.Forms;
using C1.Framework;

#nullable disable
namespace C1.Win.Input.DropDownForm
{
    interface IDropDownForm : IDisposable
    {
        bool Visible { get; }

        XView XView { get; }

        void ApplyStyle(C1.Win.Themes.BaseStyle style, int dpi);

        void ItemClicked(Element clickedElement);
        
        bool IsDisposed { get; }

        void Close();

        void CloseForm();

        void OpenForm();

    }
}
