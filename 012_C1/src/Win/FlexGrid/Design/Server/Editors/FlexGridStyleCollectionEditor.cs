/*
 * Edits a grid's cell style collection in the design-time collection dialog. BeginEditValue stores
 * the collection being edited and resets the names handed out. CreateInstance, CanRemoveInstance
 * and SetItems then read that stored collection. The first 22 positions are kept: they cannot be
 * removed, and on commit only entries from index 22 onward are replaced by the edited list. New
 * styles get names unique across the collection and the current session.
 */
using Microsoft.DotNet.DesignTools.Editors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

#pragma warning disable IDE0079
#pragma warning disable 1591
#pragma warning restore IDE0079

namespace C1.Win.FlexGrid.Design.Server.Editors
{
    internal class FlexGridStyleCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Set in BeginEditValue. While it is not a CellStyleCollection, CreateInstance returns
        /// null and removal falls back to the base rule.
        /// </summary>
        object _editValue;
        /// <summary>
        /// Names given out by GetUniqueStyleName during one edit session; cleared at each
        /// BeginEditValue.
        /// </summary>
        readonly HashSet<string> _issuedNames = new HashSet<string>();

        public FlexGridStyleCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            : base(serviceProvider, collectionType)
        { }

        protected override CollectionFormModel BeginEditValue(ITypeDescriptorContext context, object value)
        {
            _editValue = value;
            _issuedNames.Clear();

            return base.BeginEditValue(context, value);
        }

        /// <summary>
        /// Turns on the form model's non-public CollectionEditable property by reflection, and
        /// leaves the model unchanged if that property is absent.
        /// </summary>
        protected override CollectionFormModel CreateCollectionFormModel()
        {
            var model = base.CreateCollectionFormModel();
            var prop = model?.GetType()?.GetProperty("CollectionEditable",
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic);
            if (prop == null)
                return model;

            prop.SetValue(model, true);
            return model;
        }

        protected override bool CanRemoveInstance(object value)
        {
            var style = value as CellStyle;
            if (style == null)
                return base.CanRemoveInstance(value);

            var collFlex = _editValue as CellStyleCollection;
            if (collFlex == null)
                return base.CanRemoveInstance(value);

            // Entries at positions 0 through 21 are refused removal, and those from position 22 on
            // can be removed.
            var builtInCount = 22;
            return collFlex.IndexOf(style) >= builtInCount;
        }

        protected override Type CreateCollectionItemType()
        {
            return typeof(CellStyle);
        }

        protected override object CreateInstance(Type itemType)
        {
            var collFlex = _editValue as CellStyleCollection;
            if (collFlex == null)
                return null;

            return new CellStyle(GetUniqueStyleName(collFlex));
        }

        protected override object[] GetItems(object editValue)
        {
            var coll = editValue as CellStyleCollection;
            if (coll == null)
                return base.GetItems(editValue);

            var styles = new object[coll.Count];
            for (int i = 0; i < coll.Count; i++)
            {
                styles[i] = coll[i];
            }
            return styles;
        }

        protected override object SetItems(object editValue, object[] value)
        {
            var coll = editValue as CellStyleCollection;
            if (coll == null)
                return base.SetItems(editValue, value);

            // note: remove user styles
            var index = 22;
            while (coll.Count > index)
            {
                coll.Remove(index);
            }
            for (int n = index; n < value.Length; n++)
            {
                var style = value[n] as CellStyle;
                if (style == null)
                    continue;

                // Each appended style is bound to the collection's style context and parented to
                // the Normal style before it is added.
                style.Style.SetContext(coll._styleCtx);
                style.Style.SetParent(coll.Normal.Style);
                coll.Add(style);
            }

            return editValue;
        }

        /// <summary>
        /// Tries CustomStyle1, CustomStyle2 and so on, and returns the first name not already in
        /// the collection or given out earlier in this editing session.
        /// </summary>
        private string GetUniqueStyleName(CellStyleCollection cellStyles)
        {
            string styleName = null;
            int index = 1;
            do
            {
                styleName = string.Format("CustomStyle{0}", index++);
            }
            while (cellStyles.Contains(styleName) || _issuedNames.Contains(styleName));

            // Recorded because styles from CreateInstance reach the collection only when SetItems
            // runs. Without this record, Contains alone would let two new styles in one session
            // share a name.
            _issuedNames.Add(styleName);
            return styleName;
        }

        /// <summary>
        /// The export name links this factory to the editor name used when the style collection
        /// editor is requested.
        /// </summary>
        [ExportCollectionEditorFactory("FlexGridStyleCollectionEditor")]
        private class Factory : CollectionEditor.CollectionEditorFactory
        {
            public override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new FlexGridStyleCollectionEditor(serviceProvider, collectionType);
            }
        }
    }
}
