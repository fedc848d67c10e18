using System;
using System.Collections.Generic;
using System.Linq;

namespace C1.Win.InputPanel.Design.Server.Util
{
    /// <summary>
    /// What the collection editor asks of the panel and its items.
    /// </summary>
    static class EditorExtensions
    {
        /// <summary>
        /// The kinds of item the panel takes: every kind.
        /// </summary>
        internal static IEnumerable<NewItemType> GetEditorNewItemTypes(this C1InputPanel inputPanel)
        {
            return Enum.GetValues(typeof(NewItemType)).Cast<NewItemType>();
        }

        /// <summary>
        /// The caption the editor lists an item under: its text; empty when it shows none.
        /// </summary>
        internal static string GetEditorCaption(this IInputComponent component)
        {
            var item = component as InputComponent;
            return item == null ? null : item.Text;
        }
    }
}
