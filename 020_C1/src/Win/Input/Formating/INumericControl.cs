/*
 * Host contract for numeric editing: culture, maximum length, text setting with a flag for raising
 * the change notice, selection, and whether copying keeps literals.
 */
using System.Globalization;

#nullable disable
namespace C1.Win.Input.Formating
{
    interface INumericControl
    {
        CultureInfo CultureInfo { get; }
        int GetMaxLength();
        string Text { get; }
        void SetText(string s, bool raiseTextChanged);

        int SelectionStart { get; }

        void SelectAll();

        void Select(int start, int length);

        int SelectionLength { get; }

        bool GetCopyWithLiterals();
    }
}
