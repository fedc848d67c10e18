/*
 * Choice fields keep their options in an observable collection, and any change to it raises a
 * widget appearance update. Read loads the Opt array, which sets each item's display text and
 * optional export value. Values are stored as option indexes: one string becomes an int and an
 * array becomes an int[] of matched indexes. Names not found among the items are dropped, and a
 * value with no match becomes null. The static GetIndex and GetIndexes turn a stored value back
 * into a first index or an index array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.AcroForms
{
    // ReSharper disable once CheckNamespace
    internal class ChoiceFieldItem
    {
        private string _text;

        /// <summary>
        /// Export value; when it is empty, GetIndex matches against Text instead.
        /// </summary>
        private string _value;

        public ChoiceFieldItem()
        {
        }

        public ChoiceFieldItem(string text)
        {
            _text = text;
        }

        public ChoiceFieldItem(string text, string value)
        {
            _text = text;
            _value = value;
        }

        /// <summary>
        /// New item with the same text and value strings.
        /// </summary>
        public ChoiceFieldItem Clone()
        {
            return new ChoiceFieldItem(_text, _value);
        }

        public string Text
        {
            get => _text;
            set => _text = value;
        }

        public string Value
        {
            get => _value;
            set => _value = value;
        }
    }

    internal abstract class ChoiceField : Field
    {
        private System.Collections.ObjectModel.ObservableCollection<ChoiceFieldItem> _items;

        public ChoiceField()
        {
            _items = new System.Collections.ObjectModel.ObservableCollection<ChoiceFieldItem>();
            // Adds, removals and replacements of items all refresh the widget appearance through
            // this handler.
            _items.CollectionChanged += OnItemsChanged;
            Type = FieldType.Ch;
        }

        internal override bool Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            if (pdh.TryGetArray("Opt", out var a) && a.Value.Count > 0)
            {
                // The handler is detached while Opt is loaded so that reading does not raise one
                // appearance change per item; it is reattached after the loop.
                _items.CollectionChanged -= OnItemsChanged;
                for (int i = 0; i < a.Value.Count; i++)
                {
                    var item = new ChoiceFieldItem();
                    if (a.TryGetString(i, out var str, false))
                    {
                        item.Text = str.AsString();
                    }
                    else
                    {
                        // A two-string entry is read as export value then display text. An entry
                        // of any other shape still adds an item with null text and value, so item
                        // positions stay aligned with Opt indexes.
                        if (a.TryGetStringArray(i, out var arr) && arr.Length == 2)
                        {
                            item.Value = arr[0].AsString();
                            item.Text = arr[1].AsString();
                        }
                    }
                    _items.Add(item);
                }
                _items.CollectionChanged += OnItemsChanged;
            }
            return base.Read(doc, pdh);
        }

        private void OnItemsChanged(object sender, EventArgs e)
        {
            FireWidgetAppearancePropertyChanged();
        }

        /// <summary>
        /// Linear search where the first match wins, so duplicate values resolve to the lowest
        /// index. Example: with items ("A") and ("Bee", "B"), "B" gives 1, "Bee" gives -1 and "A"
        /// gives 0.
        /// </summary>
        private int GetIndex(string s)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                var item = _items[i];
                var itemValue = string.IsNullOrEmpty(item.Value) ? item.Text : item.Value;
                if (s == itemValue)
                    return i;
            }
            return -1;
        }

        internal override object ParseValue(object value)
        {
            if (value is PdfString str)
            {
                int index = GetIndex(str.AsString());
                // An unknown option name yields null rather than -1.
                if (index < 0)
                    return null;
                return index;
            }
            if (value is IPdfArrayHolder arr)
            {
                List<int> indexes = new List<int>();
                for (int i = 0; i < arr.Value.Count; i++)
                {
                    if (arr.TryGetString(i, out str, true))
                    {
                        int index = GetIndex(str.AsString());
                        // Array entries that are not strings or match no option are left out; if
                        // none match, the result is null rather than an empty array.
                        if (index >= 0)
                        {
                            indexes.Add(index);
                        }
                    }
                }
                if (indexes.Count <= 0)
                    return null;
                return indexes.ToArray();
            }
            return base.ParseValue(value);
        }

        internal override bool ConvertImportedValue(IList<string> importedValue, out object value)
        {
            // One imported string parses as a single index and several parse as an int[]. The
            // method returns true even when nothing matched and value is null.
            if (importedValue.Count == 1)
            {
                value = ParseValue(new PdfString(importedValue[0]));
            }
            else
            {
                var arr = new PdfArray();
                arr.AddRange(importedValue.Select(i => new PdfString(i)));
                value = ParseValue(arr);
            }
            return true;
        }

        /// <summary>
        /// An int is returned as is, an int[] gives its first element or -1 when empty, and
        /// anything else, including null, gives -1.
        /// </summary>
        internal static int GetIndex(object value)
        {
            if (value is int)
                return (int)value;
            if (value is int[] arr)
            {
                if (arr.Length == 0)
                    return -1;
                return arr[0];
            }
            return -1;
        }

        /// <summary>
        /// An int is wrapped in a one-element array, an int[] is returned unchanged, and anything
        /// else gives null.
        /// </summary>
        internal static int[] GetIndexes(object value)
        {
            if (value is int)
            {
                return new[] { (int)value };
            }
            return value as int[];
        }

        public WidgetAnnotation Widget
        {
            get
            {
                // Reading this property creates a solid-bordered widget when the field has none.
                if (Widgets.Count <= 0)
                {
                    var widget = new WidgetAnnotation();
                    widget.Border.Style = BorderStyle.Solid;
                    Widgets.Add(widget);
                }
                return Widgets[0];
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<ChoiceFieldItem> Items
        {
            get { return _items; }
        }

        public int SelectedIndex
        {
            // For a multi-selection value only the first selected index is reported.
            get { return GetIndex(Value); }
            set { Value = value; }
        }

        public int DefaultSelectedIndex
        {
            get { return GetIndex(DefaultValue); }
            set { DefaultValue = value; }
        }

        public bool Sort
        {
            get { return GetFlag(FieldFlags.Sort); }
            set { SetFlag(FieldFlags.Sort, value); }
        }

        public bool SpellCheck
        {
            // Kept inverted: the DoNotSpellCheck flag being set means SpellCheck is false.
            get { return !GetFlag(FieldFlags.DoNotSpellCheck); }
            set { SetFlag(FieldFlags.DoNotSpellCheck, !value); }
        }

        public bool CommitOnSelChange
        {
            get { return GetFlag(FieldFlags.CommitOnSelChange); }
            set { SetFlag(FieldFlags.CommitOnSelChange, value); }
        }
    }
}
