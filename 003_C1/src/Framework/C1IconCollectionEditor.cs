using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace C1.Framework
{
    /// <summary>
    /// Enables form designers to edit a collection of items of C1Icon at design time.
    /// </summary>
    public class C1IconCollectionEditor : CollectionEditor
    {
        public C1IconCollectionEditor(Type type)
            : base(type)
        {
        }

        protected override Type[] CreateNewItemTypes()
        {
            // These are the icon kinds a user can add from the editor's new-item list.
            return new List<Type>() { typeof(C1BitmapIcon), typeof(C1FontIcon), typeof(C1PathIcon) }.ToArray();
        }
    }
}
