using System;
using System.Collections.Generic;
using System.Windows;
using C1.WPF.Ribbon;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// Undo and redo of a <see cref="FlexPivotPage"/>'s view: every change of its view definition is kept, the undo button
    /// goes back one view and the redo button forward again; each button is enabled while it has a view to go to.
    /// </summary>
    internal class FlexPivotPageUndoStack
    {
        readonly FlexPivotPage _page;
        readonly UIElement _undo, _redo;
        readonly Stack<string> _undoStack = new Stack<string>(), _redoStack = new Stack<string>();
        string _current;
        bool _restoring;

        internal FlexPivotPageUndoStack(FlexPivotPage page, C1ButtonTool undo, C1ButtonTool redo)
        {
            _page = page;
            _undo = undo;
            _redo = redo;
            _current = page.ViewDefinition;
            page.ViewDefinitionChanged += OnViewDefinitionChanged;
            undo.Click += (s, e) => Move(_undoStack, _redoStack);
            redo.Click += (s, e) => Move(_redoStack, _undoStack);
            UpdateButtons();
        }

        void OnViewDefinitionChanged(object sender, EventArgs e)
        {
            if (_restoring)
                return;
            _undoStack.Push(_current);
            _redoStack.Clear();
            _current = _page.ViewDefinition;
            UpdateButtons();
        }

        void Move(Stack<string> from, Stack<string> to)
        {
            if (from.Count == 0)
                return;
            to.Push(_current);
            _current = from.Pop();
            _restoring = true;
            try
            {
                _page.ViewDefinition = _current;
            }
            finally
            {
                _restoring = false;
            }
            UpdateButtons();
        }

        void UpdateButtons()
        {
            _undo.IsEnabled = _undoStack.Count > 0;
            _redo.IsEnabled = _redoStack.Count > 0;
        }
    }
}
