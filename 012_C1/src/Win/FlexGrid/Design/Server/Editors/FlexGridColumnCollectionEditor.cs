/*
 * Edits a grid's column collection in the design-time collection dialog. The items shown are
 * copied from the collection in order. On commit the collection is emptied and refilled from the
 * edited list, and the fixed and frozen counts are clamped to the new size. A nested factory
 * registers the editor under a name.
 */
using Microsoft.DotNet.DesignTools.Editors;
using System;
using System.Linq;

#pragma warning disable IDE0079
#pragma warning disable 1591
#pragma warning restore IDE0079

namespace C1.Win.FlexGrid.Design.Server.Editors
{
    internal class FlexGridColumnCollectionEditor : CollectionEditor
    {
        public FlexGridColumnCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            : base(serviceProvider, collectionType)
        { }

        /// <summary>
        /// Turns on the form model's non-public CollectionEditable property by reflection. If that
        /// property is not found, the model is returned unchanged.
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

        protected override Type CreateCollectionItemType()
        {
            return typeof(Column);
        }

        protected override object CreateInstance(Type itemType)
        {
            return new Column();
        }

        protected override object[] GetItems(object editValue)
        {
            var coll = editValue as ColumnCollection;
            if (coll == null)
                return base.GetItems(editValue);

            var columns = new object[coll.Count];
            for (int i = 0; i < coll.Count; i++)
            {
                columns[i] = coll[i];
            }
            return columns;
        }

        protected override object SetItems(object editValue, object[] value)
        {
            var coll = editValue as ColumnCollection;
            if (coll == null)
                return base.SetItems(editValue, value);

            // Saved before the collection is emptied so they can be reapplied to the rebuilt list.
            var fixedMax = coll.Fixed;
            var frozenMax = coll.Frozen;

            coll.RemoveRange(0, coll.Count);
            for (int index = 0; index < value.Length; index++)
            {
                var newVal = value[index] as Column;
                if (newVal == null)
                    continue;

                // Each column is reattached to this collection and given a data index equal to its
                // position among the inserted columns. Entries that are not Column are skipped
                // without leaving gaps in that numbering.
                newVal._coll = coll;
                newVal._dataIndex = coll.Count;
                coll.Insert(coll.Count, newVal);
            }

            // Fixed is capped at the column count and Frozen at what remains after the fixed
            // columns. With Fixed 1, Frozen 3 and two columns left, Fixed stays 1 and Frozen
            // becomes 1.
            coll.Fixed = Math.Min(fixedMax, coll.Count);
            coll.Frozen = Math.Min(frozenMax, coll.Count - coll.Fixed);

            return editValue;
        }

        /// <summary>
        /// The export name links this factory to the editor name used when the collection editor is
        /// requested.
        /// </summary>
        [ExportCollectionEditorFactory("FlexGridColumnCollectionEditor")]
        private class Factory : CollectionEditorFactory
        {
            public override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new FlexGridColumnCollectionEditor(serviceProvider, collectionType);
            }
        }
    }
}
