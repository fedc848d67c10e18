using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace C1.FlexPivot
{
    /// <summary>
    /// A field (column) of the data source, as the engine pivots it.
    /// </summary>
    public class C1FlexPivotField
    {
        string _caption, _format;
        Subtotal _subtotal;
        C1FlexPivotField _weightField;
        internal readonly PropertyDescriptor Property;

        internal C1FlexPivotField(C1FlexPivotEngine engine, string name, Type type, PropertyDescriptor property)
        {
            FlexPivotEngine = engine;
            Name = name;
            Type = type;
            Property = property;
            Width = -1;
            Filter = new C1FlexPivotFilter(this);
            _subtotal = Internal.Types.IsNumeric(type) ? Subtotal.Sum : Subtotal.Count;
        }

        /// <summary>Gets the engine of this field.</summary>
        public C1FlexPivotEngine FlexPivotEngine { get; private set; }

        /// <summary>Gets the name of the source column.</summary>
        public string Name { get; private set; }

        /// <summary>Gets the type of the field's values.</summary>
        public Type Type { get; private set; }

        /// <summary>Gets or sets the caption; null shows the name.</summary>
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; OnChanged(); }
        }

        /// <summary>Gets or sets the format of the field's values (a .NET format string).</summary>
        public string Format
        {
            get { return _format; }
            set { _format = value; OnChanged(); }
        }

        /// <summary>Gets or sets how the field's values are aggregated as a value field.</summary>
        public Subtotal Subtotal
        {
            get { return _subtotal; }
            set { _subtotal = value; OnChanged(); }
        }

        /// <summary>Gets or sets the field whose values weight this field's sums and averages; null for none.</summary>
        public C1FlexPivotField WeightField
        {
            get { return _weightField; }
            set { _weightField = value; OnChanged(); }
        }

        /// <summary>Gets or sets the display width; negative for the default.</summary>
        public double Width { get; set; }

        /// <summary>Gets the filter of this field.</summary>
        public C1FlexPivotFilter Filter { get; private set; }

        /// <summary>Gets the list (rows, columns, values or filters) the field is in, or null.</summary>
        public C1FlexPivotFieldList ParentList { get; internal set; }

        /// <summary>Gets whether the field is in the rows, columns, values or filters; setting false takes it out.</summary>
        public bool IsActive
        {
            get { return ParentList != null; }
            set
            {
                if (!value && ParentList != null)
                    ParentList.Remove(this);
            }
        }

        /// <summary>Gets the distinct values of the field in the data source, sorted.</summary>
        public IList Values
        {
            get
            {
                return FlexPivotEngine.SourceItems.Select(GetValue).Where(v => v != null).Distinct().OrderBy(v => v, System.Collections.Generic.Comparer<object>.Default).ToList();
            }
        }

        /// <summary>The caption, or the name when no caption is set.</summary>
        public string GetCaption()
        {
            return string.IsNullOrEmpty(_caption) ? Name : _caption;
        }

        /// <summary>Gets the caption shown.</summary>
        public override string ToString()
        {
            return GetCaption();
        }

        internal object GetValue(object item)
        {
            var value = Property.GetValue(item);
            return value == DBNull.Value ? null : value;
        }

        internal string FormatValue(object value)
        {
            return !string.IsNullOrEmpty(_format) && value is IFormattable
                ? ((IFormattable)value).ToString(_format, CultureInfo.CurrentCulture)
                : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        internal void OnChanged()
        {
            FlexPivotEngine.OnFieldChanged(this);
        }
    }
}
