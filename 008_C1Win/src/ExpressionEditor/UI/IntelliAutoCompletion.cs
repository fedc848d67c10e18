/*
 * Drives the autocomplete popup of an expression text editor. Key, mouse and focus handlers on the
 * editor look at the word being typed left of the caret and decide whether to show, refresh or
 * hide a ListBoxPopupForm listing the model's expression items. ShowPopupForm filters and sorts
 * those items into the popup, and AutoCompletion writes the chosen item's syntax into the text in
 * place of the current word. The handlers share state through _searchString, _onlyFields and
 * _startIndex. HideForm resets the last two each time the popup closes, so the next opening starts
 * unrestricted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.ExpressionEditor.Engine;

namespace C1.Win.ExpressionEditor.UI
{
    internal class IntelliAutoCompletion : BaseIntelliModule
    {
        /// <summary>
        /// Popup owned by this module: created in the constructor, then disposed and cleared in
        /// Dispose.
        /// </summary>
        private ListBoxPopupForm _listBoxForm;
        private Model.ExpressionEditorViewModel _model;
        /// <summary>
        /// Caret position when the popup was opened, or -1 while it is closed; Left/Right handling
        /// in Editor_KeyDown closes the popup when this is negative.
        /// </summary>
        private int _startIndex;
        /// <summary>
        /// When true, ShowPopupForm keeps only items of type Field; typing '[' sets it and HideForm
        /// clears it.
        /// </summary>
        private bool _onlyFields;
        /// <summary>
        /// Case-insensitive filter for item names; recomputed on every key press, and empty when
        /// the popup should list everything or close.
        /// </summary>
        private string _searchString;

        public IntelliAutoCompletion(IExpressionTextEditor editor, Model.ExpressionEditorViewModel model, EditorThemeProvider themeProvider) : base(editor)
        {
            _model = model;
            _listBoxForm = new ListBoxPopupForm(editor, themeProvider, this);
            // Choosing an item in the popup inserts it the same way Enter or Tab does.
            _listBoxForm.ItemSelected += ListBoxForm_ItemSelected;
            _startIndex = -1;
            _onlyFields = false;
            _searchString = string.Empty;
            AttachEvents();
        }

        public override void Dispose()
        {
            base.Dispose();

            // The popup is set to null afterwards, so a second call skips this block.
            if (this._listBoxForm != null)
            {
                this._listBoxForm.ItemSelected -= this.ListBoxForm_ItemSelected;
                this._listBoxForm.Dispose();
                this._listBoxForm = null;
            }
        }

        public void UpdateTooltipStyle()
        {
            _listBoxForm.UpdateTooltipStyle();
        }

        public void UpdatePopupStyle()
        {
            _listBoxForm.UpdatePopupStyle();
        }

        public void UpdatePopupItemStyle()
        {
            _listBoxForm.UpdatePopupItemStyle();
        }

        private void ListBoxForm_ItemSelected(object sender, EventArgs e)
        {
            AutoCompletion();
        }

        private void Editor_LostFocus(object sender, EventArgs e)
        {
            HideForm();
        }

        private void Editor_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Cleared first, so a splitter character, which fills nothing below, ends with the
            // popup hidden.
            _searchString = string.Empty;
            var currentCursorPosition = Editor.SelectionStart;
            // KeyPress fires before the typed character reaches the text, so this is the text
            // without it.
            var currentText = Editor.Text;

            // Keys pressed with Ctrl held are ignored here; Ctrl+Space is handled in
            // Editor_KeyDown.
            if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
                return;

            if (e.KeyChar == (char)System.Windows.Forms.Keys.Back)
            {
                // For Backspace the search text comes from the text up to the caret. It is kept
                // only while the popup is already open, so backspacing never opens the popup.
                _searchString = Util.TextHelper.GetLeftSubstringByIndex(currentText.Substring(0, currentCursorPosition), currentCursorPosition);
                if (!_listBoxForm.Visible)
                    _searchString = string.Empty;
            }
            else if (!Util.TextHelper.IsSplitter(e.KeyChar))
            {
                var isDigit = char.IsDigit(e.KeyChar);

                var localText = string.Empty;
                if (currentCursorPosition > 0)
                    localText = currentText.Substring(0, currentCursorPosition);

                // The typed character is appended to the text left of the caret, giving the word
                // as it will read once the key lands.
                _searchString = Util.TextHelper.GetLeftSubstringByIndex(localText + e.KeyChar, currentCursorPosition);

                // The popup opens only on the first character of a word. With the popup hidden,
                // typing "a" gives a length-1 search and opens it. Typing "b" after the popup was
                // closed gives "ab", length 2, which is cleared, so the popup stays shut. A single
                // digit never opens it.
                if (((_searchString.Length > 1 && !_listBoxForm.Visible)) || (_searchString.Length == 1 && isDigit))
                    _searchString = string.Empty;
            }

            // '[' starts a field reference, so only fields are offered, whatever the search text
            // holds.
            if (e.KeyChar == '[')
            {
                _onlyFields = true;
                ShowPopupForm();
            }
            else
            {
                // Whitespace-only search text counts as empty and closes the popup.
                if (!string.IsNullOrWhiteSpace(_searchString))
                {
                    ShowPopupForm();
                }
                else
                {
                    HideForm();
                }
            }
        }

        private void Editor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Ctrl+Space opens the popup with an empty search. Every name contains the empty
            // string, so the whole item list is shown.
            if (e.KeyData == (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Space))
            {
                _searchString = string.Empty;
                ShowPopupForm();
                // Suppressing the key stops the space from reaching the text.
                e.SuppressKeyPress = true;
            }

            // While the popup is open it takes the navigation and confirm keys, and suppresses
            // them so the editor does not act on them too.
            if (_listBoxForm.Visible)
            {
                if (e.KeyData == System.Windows.Forms.Keys.Escape)
                {
                    HideForm();
                    e.SuppressKeyPress = true;
                    return;
                }

                if (e.KeyData == System.Windows.Forms.Keys.Enter || e.KeyData == System.Windows.Forms.Keys.Tab)
                {
                    AutoCompletion();
                    e.SuppressKeyPress = true;
                    return;
                }

                if (e.KeyData == System.Windows.Forms.Keys.Up)
                {
                    _listBoxForm.ScrollToPrevItem();
                    e.SuppressKeyPress = true;
                    return;
                }

                if (e.KeyData == System.Windows.Forms.Keys.Down)
                {
                    _listBoxForm.ScrollToNextItem();
                    e.SuppressKeyPress = true;
                    return;
                }

                if (e.KeyData == System.Windows.Forms.Keys.Left || e.KeyData == System.Windows.Forms.Keys.Right)
                {
                    if (_startIndex < 0)
                    {
                        HideForm();
                        return;
                    }

                    var currentText = Editor.Text;
                    var currentCursorPosition = Editor.SelectionStart;

                    // Left and Right test the character the caret is about to cross. For text "ab
                    // c" with the caret at 3, Left checks index 2, a space, and closes the popup;
                    // with the caret at 2, Right checks index 2 as well.
                    if (e.KeyData == System.Windows.Forms.Keys.Left)
                        currentCursorPosition -= 1;
                    
                    // At the end of the text the index is pulled back to the last character, and
                    // below zero it is clamped to 0. Empty text gives -1, then 0, and the length
                    // test below skips it.
                    currentCursorPosition = (currentCursorPosition >= currentText.Length ? currentCursorPosition - 1 : currentCursorPosition);
                    currentCursorPosition = (currentCursorPosition < 0 ? 0 : currentCursorPosition);

                    if (currentText.Length > currentCursorPosition && currentText[currentCursorPosition] == ' ')
                    {
                        HideForm();
                    }

                    return;
                }

                if (e.KeyData == System.Windows.Forms.Keys.Delete)
                {
                    var currentText = Editor.Text;
                    var currentCursorPosition = Editor.SelectionStart;

                    // Deleting the whole text, or the only character from position 0, leaves
                    // nothing to complete, so the popup closes. Otherwise the list is refreshed
                    // with the current search text.
                    if (Editor.SelectionLength == currentText.Length || currentCursorPosition == 0 && currentText.Length == 1)
                    {
                        HideForm();
                        return;
                    }

                    ShowPopupForm();

                    return;
                }
            }
        }

        private void Editor_RightToLeftChanged(object sender, EventArgs e)
        {
            // Keeps the popup's reading direction in step with the editor.
            _listBoxForm.RightToLeft = Editor.RightToLeft;
        }

        private void Editor_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            HideForm();
        }

        /// <summary>
        /// Hooked once from the constructor; DetachEvents removes the same five handlers.
        /// </summary>
        protected override void AttachEvents()
        {
            Editor.MouseDown += Editor_MouseDown;
            Editor.KeyDown += Editor_KeyDown;
            Editor.KeyPress += Editor_KeyPress;
            Editor.LostFocus += Editor_LostFocus;
            Editor.RightToLeftChanged += Editor_RightToLeftChanged;
        }

        protected override void DetachEvents()
        {
            Editor.MouseDown -= Editor_MouseDown;
            Editor.KeyDown -= Editor_KeyDown;
            Editor.KeyPress -= Editor_KeyPress;
            Editor.LostFocus -= Editor_LostFocus;
            Editor.RightToLeftChanged -= Editor_RightToLeftChanged;
        }

        private void HideForm()
        {
            _listBoxForm.Hide();
            // Resetting both fields means the next opening records a fresh start position and is
            // no longer limited to fields.
            _startIndex = -1;
            _onlyFields = false;
        }

        private void AutoCompletion()
        {
            // Needs a selected item in the popup. The selected text, or the word around the caret,
            // is replaced with the item's Syntax, and the caret moves after it.
            var expressionItem = _listBoxForm.SelectedItem.Item;

            var currentText = Editor.Text;
            var cursorPosition = Editor.SelectionStart;
            var endOfSelectedText = Editor.SelectionStart + Editor.SelectionLength;

            // With no selection, the range to replace runs from the word's left boundary to its
            // right boundary, as TextHelper finds them.
            if (Editor.SelectionLength == 0)
            {
                cursorPosition = Util.TextHelper.GetLeftWordPosition(currentText, Editor.SelectionStart);
                endOfSelectedText = Util.TextHelper.GetRightWordPosition(currentText, Editor.SelectionStart);
            }

            var insertedText = expressionItem.Syntax;

            // Field names are wrapped in brackets, adding only the ones not already there. Take
            // "[Pri", an item with syntax "Price", and word bounds of 1 and 4. The '[' at index 0
            // is kept; 4 is the end of the text, so "]" is appended, giving "[Price]".
            if (expressionItem.ItemType == ItemType.Field)
            {
                if (cursorPosition - 1 < 0 || (cursorPosition - 1 >= 0 && currentText[cursorPosition - 1] != '['))
                    insertedText = "[" + insertedText;

                if (endOfSelectedText >= currentText.Length || (endOfSelectedText < currentText.Length && currentText[endOfSelectedText] != ']'))
                    insertedText = insertedText + "]";
            }

            // The old range is removed before inserting, so the new text lands at the same start
            // index.
            currentText = currentText.Remove(cursorPosition, endOfSelectedText - cursorPosition);
            var newText = currentText.Insert(cursorPosition, insertedText);

            Editor.Text = newText;
            // The caret goes right after the inserted text, past any closing bracket added above.
            Editor.SelectionStart = cursorPosition + insertedText.Length;  //caretIndex

            HideForm();
        }

        private void ShowPopupForm()
        {
            // Case-insensitive substring match on item names. When nothing matches, the full list
            // is offered instead of an empty popup.
            var items = _model.ExpressionItemsHonorAliases.Where(x => x.Name.ToLower().Contains(_searchString.ToLower()));
            if (items.Count() == 0)
                items = _model.ExpressionItemsHonorAliases;

            // Applied after that fallback, so after '[' a search that matches no name still lists
            // all fields.
            if (_onlyFields)
                items = items.Where(x => x.ItemType == ItemType.Field).ToList();

            // If there are no fields at all, the popup is left as it was.
            if (items.Count() == 0)
                return;

            UpdateItems(items);

            // The start position is recorded and the best match preselected only on first opening;
            // later calls just refresh the list, size and scroll position.
            if (!_listBoxForm.Visible)
            {
                _listBoxForm.OpenPopup();
                _startIndex = Editor.SelectionStart;
                _listBoxForm.SelectItemByCurrentString(_searchString);
            }

            _listBoxForm.UpdateSize();

            _listBoxForm.ScrollToSelectedItem();
        }

        private void UpdateItems(IEnumerable<ExpressionItem> items)
        {
            // Each item is paired with its icon, and the list is sorted by name before reaching
            // the popup.
            _listBoxForm.UpdateItems(items.Select(x => new ListBoxItem(x, GetImage(x.ItemType))).OrderBy(x => x.Name).ToList());
        }

        private System.Drawing.Image GetImage(ItemType itemType)
        {
            // Field, Constant and Operator each have an icon named after the enum value, such as
            // "Field.png". All function categories share "Function.png", and any other type gets
            // no icon.
            switch (itemType)
            {
                case ItemType.Field:
                case ItemType.Constant:
                case ItemType.Operator:
                    return ImageWorkerService.GetImageFromResource(itemType.ToString() + ".png");
                case ItemType.AggregateFuncs:
                case ItemType.TextFuncs:
                case ItemType.DateTimeFuncs:
                case ItemType.LogicalFuncs:
                case ItemType.MathFuncs:
                case ItemType.ConvertFuncs:
                    return ImageWorkerService.GetImageFromResource("Function.png");
                default:
                    return null;
            }
        }
    }
}
