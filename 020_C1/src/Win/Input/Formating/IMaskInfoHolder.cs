/*
 * Contract for the host of an edit mask. The host exposes text, selection, culture, case and
 * empty-as-null settings, and accepts text updates, selection changes, invalid-input notices,
 * value-change notices and tab navigation.
 */
using System.Globalization;

#nullable disable
namespace C1.Win.Input.Formating
{
    internal interface IMaskInfoHolder
    {
        bool CaseSensitive { get; }
        CultureInfo CultureInfo { get; }
        bool EmptyAsNull { get; }
        string GetErrorMessage();
        int SelectionLength { get; }
        int SelectionStart { get; }
        string Text { get; }

        void InternalSetText(string text);
        bool IsEditMaskSerialized();
        void RaiseInvalidInput();
        void Select(int start, int length);
        void SetText(string text);
        void StoredValueChanged();
        void TabToNextControl(bool forward, bool postpone);
        void Update();
    }
}
