/*
 * Owned list of form fields, belonging either to the document form or to a parent Field as its
 * children. Inserting or replacing a field checks its name: an empty name gets the first free
 * "fldN", and a name already present throws. Removing or clearing calls OnRemove on the fields
 * that leave. AddNoCheckName skips the check for fields loaded from a file. FindFields resolves
 * dotted full names down the child hierarchy, and HasSignatures searches the tree recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;

namespace GrapeCity.Documents.Pdf.AcroForms
{
    // ReSharper disable once CheckNamespace

    internal interface IFieldCollectionOwner
    {
        PdfDocument Doc { get; }
    }

    internal class FieldCollection : OwnedCollection<Field>
    {
        /// <summary>
        /// Set only for the span of the single Add inside AddNoCheckName.
        /// </summary>
        private bool _disableNameChecking;

        internal FieldCollection(IFieldCollectionOwner owner)
        {
            Owner = owner;
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
                item.OnRemove();
            base.ClearItems();
        }

        protected override void RemoveItem(int index)
        {
            this[index].OnRemove();
            base.RemoveItem(index);
        }

        protected override void InsertItem(int index, Field item)
        {
            CheckName(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, Field item)
        {
            // The name check runs before the old field's OnRemove, so a throw leaves the old field
            // untouched. It compares against every item, including the one being replaced, so
            // reusing that field's name throws.
            CheckName(item);
            this[index].OnRemove();
            base.SetItem(index, item);
        }

        private void CheckName(Field item)
        {
            if (_disableNameChecking)
                return;
            // Name comparisons use string.Compare, which is case-sensitive and culture-aware.
            if (string.IsNullOrEmpty(item.Name))
            {
                // Numbering starts at Count + 1 and moves on while the name is taken. Example:
                // with fields "fld3" and "x", i starts at 3, fld3 is taken, and the new field
                // becomes fld4.
                int i = Count + 1;
                while (this.FirstOrDefault(i_ => string.Compare(i_.Name, $"fld{i}") == 0) != null)
                    i++;
                item.Name = $"fld{i}";
            }
            else if (this.FirstOrDefault(i_ => string.Compare(i_.Name, item.Name) == 0) != null)
            {
                throw new Exception(string.Format(Localization.Strings.NameAlreadyExists, nameof(Field), item.Name));
            }
        }

        private bool GetHasSignatures()
        {
            foreach (var field in this)
            {
                if (field.Type == FieldType.Sig)
                    return true;
                // Checks children at any depth through their own HasSignatures.
                if (field.Children.HasSignatures)
                    return true;
            }
            return false;
        }

        internal void AddNoCheckName(Field item)
        {
            _disableNameChecking = true;
            Add(item);
            _disableNameChecking = false;
        }

        internal void FindFields(string fullFieldName, List<Field> fields)
        {
            // Every dotted prefix is tried as a name at this level, since a name can itself
            // contain dots, and the rest is searched in that field's children. Example "a.b.c":
            // "a" searches its children for "b.c", "a.b" searches for "c", and "a.b.c" is added
            // directly. Matches from several splits all go into fields, and an empty name finds
            // nothing.
            int nextDot = 0;
            while (nextDot < fullFieldName.Length)
            {
                nextDot = fullFieldName.IndexOf('.', nextDot + 1);
                if (nextDot == -1)
                    nextDot = fullFieldName.Length;
                string name = fullFieldName.Substring(0, nextDot);
                var field = FindByName(name);
                if (field != null)
                {
                    if (nextDot >= fullFieldName.Length)
                    {
                        fields.Add(field);
                    }
                    else if (field.Children.Count > 0)
                    {
                        field.Children.FindFields(fullFieldName.Substring(nextDot + 1), fields);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first field whose name matches, or null.
        /// </summary>
        public Field FindByName(string fieldName)
        {
            foreach (Field field in this)
            {
                if (string.Compare(field.Name, fieldName) == 0)
                    return field;
            }
            return null;
        }

        public Field this[string fieldName]
        {
            get
            {
                // Unlike FindByName, the indexer throws when no field has the name.
                var field = FindByName(fieldName);
                if (field == null)
                    throw new Exception(string.Format(Localization.Strings.FieldByNameNotFound, fieldName));
                return field;
            }
        }

        public bool HasSignatures
        {
            get { return GetHasSignatures(); }
        }

        public new IFieldCollectionOwner Owner
        {
            get => (IFieldCollectionOwner)base.Owner;
            private set => base.Owner = value;
        }

        public PdfDocument Doc
        {
            // Null when the collection has no owner.
            get => Owner?.Doc;
        }
        public AcroForm AcroForm
        {
            get { return Doc?.AcroForm; }
        }

        public Field Field
        {
            // Non-null only when the collection's owner is a Field.
            get { return Owner as Field; }
        }
    }
}
