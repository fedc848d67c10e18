/*
 * Maps between a CheckState and a stored data value, using configurable Checked, Unchecked and
 * Indeterminate values and a flag that makes the indeterminate state stand for DBNull.
 * ValueToCheckState reads a string, bool, sbyte, short, int or long value, or null/DBNull, and
 * picks a state. CheckStateToValue goes the other way, building a value of the requested type
 * through ToValue. Each property setter raises PropertyChanged only when the stored value actually
 * changes.
 */
using C1.Win.Input.Resources;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using C1.Framework;

namespace C1.Win.Input.Utils
{
    [TypeConverter(typeof(TranslateValuesConverter))]
    public class TranslateValues : INotifyPropertyChanged
    {
        /// <summary>
        /// The defaults true, false and true are booleans. Values entered through the
        /// StringConverter on these properties arrive as strings instead, and the conversions below
        /// handle both forms.
        /// </summary>
        private object _checked = true;
        /// <summary>
        /// Gets or sets the <see cref="object"/> value that represents a checked state.
        /// </summary>
        [DefaultValue(true)]
        [TypeConverter(typeof(StringConverter))]
        public object Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                // Object.Equals compares boxed booleans and strings by value, so assigning the
                // same value again raises no event.
                if (!Object.Equals(_checked, value))
                {
                    _checked = value;
                    OnPropertyChanged();
                }
            }
        }

        private object _unchecked = false;
        /// <summary>
        /// Gets or sets the <see cref="object"/> value that represents a unchecked state.
        /// </summary>
        [DefaultValue(false)]
        [TypeConverter(typeof(StringConverter))]
        public object Unchecked
        {
            get
            {
                return _unchecked;
            }
            set
            {
                if (!Object.Equals(_unchecked, value))
                {
                    _unchecked = value;
                    OnPropertyChanged();
                }
            }
        }

        private object _indeterminate = true;
        /// <summary>
        /// Gets or sets <see cref="object"/> value that represents an indeterminate state.
        /// </summary>
        [DefaultValue(true)]
        [TypeConverter(typeof(StringConverter))]
        public object Indeterminate
        {
            get
            {
                return _indeterminate;
            }
            set
            {
                if (!Object.Equals(_indeterminate, value))
                {
                    _indeterminate = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// True by default, so the indeterminate state means DBNull in both directions and the
        /// Indeterminate value is ignored.
        /// </summary>
        private bool _indeterminateIsDBNull = true;
        /// <summary>
        /// Value that defines whether the indeterminate state provides a value or <see cref="DBNull"/> value.
        /// If true the <see cref="TranslateValues.Indeterminate"/> is not used.
        /// </summary>
        [DefaultValue(true)]
        public bool IndeterminateIsDbNull 
        { 
            get
            {
               return _indeterminateIsDBNull;
            }
            set
            {
                if (!Object.Equals(_indeterminateIsDBNull, value))
                {
                    _indeterminateIsDBNull = value;
                    OnPropertyChanged();
                }
            }
        }

        internal CheckState ValueToCheckState(object value, bool threeState)
        {
            // Indeterminate is the result for anything unmatched, including anything that throws;
            // it becomes Unchecked at the end when threeState is false.
            CheckState result = CheckState.Indeterminate;

            try
            {
                // Null is folded into DBNull, so both take the same branch.
                var type = (value == null || Convert.IsDBNull(value)) ? typeof(DBNull) : value.GetType();

                if (type == typeof(DBNull))
                {
                    // With the flag off, the first of Indeterminate, Checked and Unchecked that
                    // holds DBNull decides the state; if none does, the result stays
                    // Indeterminate.
                    if (IndeterminateIsDbNull)
                    {
                        result = CheckState.Indeterminate;
                    }
                    else if (Convert.IsDBNull(Indeterminate))
                    {
                        result = CheckState.Indeterminate;
                    }
                    else if (Convert.IsDBNull(Checked))
                    {
                        result = CheckState.Checked;
                    }
                    else if (Convert.IsDBNull(Unchecked))
                    {
                        result = CheckState.Unchecked;
                    }
                }
                else if (type == typeof(string))
                {
                    // Both comparisons run, so if Checked and Unchecked render to the same text,
                    // the later Unchecked test wins. For example, with the defaults, "TRUE"
                    // matches Convert.ToString(true) = "True" and gives Checked. A string matching
                    // neither stays Indeterminate, because Indeterminate is not compared.
                    if (Convert.ToString(value).Equals(Convert.ToString(Checked), StringComparison.InvariantCultureIgnoreCase))
                    {
                        result = CheckState.Checked;
                    }
                    if (Convert.ToString(value).Equals(Convert.ToString(Unchecked), StringComparison.InvariantCultureIgnoreCase))
                    {
                        result = CheckState.Unchecked;
                    }
                }
                else if (type == typeof(bool))
                {
                    // A Checked value that is null, or neither bool nor string, falls back to
                    // plain true. Otherwise it is converted to bool, and a string other than
                    // "True" or "False" throws, leaving the result Indeterminate. With the
                    // defaults, false fails this test and matches Unchecked.
                    if ((Checked == null || (Checked.GetType() != typeof(bool) && Checked.GetType() != typeof(string))) ?
                        Convert.ToBoolean(value) == true :
                        Convert.ToBoolean(Checked) == Convert.ToBoolean(value))
                    {
                        result = CheckState.Checked;
                    }
                    else if ((Unchecked == null || (Unchecked.GetType() != typeof(bool) && Unchecked.GetType() != typeof(string))) ?
                        Convert.ToBoolean(value) == false :
                        Convert.ToBoolean(Unchecked) == Convert.ToBoolean(value))
                    {
                        result = CheckState.Unchecked;
                    }
                }
                else if (type == typeof(sbyte) || type == typeof(int) || type == typeof(short) || type == typeof(long))
                {
                    // Convert.ToInt32 throws OverflowException for a long outside the int range,
                    // and the catch leaves the result Indeterminate.
                    int intValue = Convert.ToInt32(value);
                    // Only when all three translate values are null do 0 and 1 map directly; any
                    // other number then stays Indeterminate.
                    if (Checked == null && Unchecked == null && Indeterminate == null)
                    {
                        if (intValue == 0)
                        {
                            result = CheckState.Unchecked;
                        }
                        else if (intValue == 1)
                        {
                            result = CheckState.Checked;
                        }
                    }
                    else if (Convert.ToInt32(Checked).Equals(intValue))
                    {
                        result = CheckState.Checked;
                    }
                    else if (Convert.ToInt32(Unchecked).Equals(intValue))
                    {
                        result = CheckState.Unchecked;
                    }
                }
            }
            catch
            {
                // value has read data type wich is diferend of data type of value  
            }

            // Two-state callers never get Indeterminate back; for example, an unmatched string
            // yields Unchecked.
            if (result == CheckState.Indeterminate && threeState == false)
            {
                result = CheckState.Unchecked;
            }

            return result;
        }

        // returns value as type (dataType) azcording checked or unchecked state. used for string, bool and int
        private static object ToValue(object translateValue, bool defBoolValue, string defStringValue, int defIntValue, Type dataType)
        {
            // A null translate value falls back to the state's default. Any data type not listed
            // gives DBNull. Integer targets get a value boxed as the requested type. A
            // value that cannot convert throws, and nothing here catches it.
            if (translateValue == null)
            {
                if (dataType == typeof(bool)) return defBoolValue;
                if (dataType == typeof(string)) return defStringValue;
                // Convert.ChangeType boxes the int default as the requested type; for example, -1
                // for Indeterminate becomes a short -1.
                if (dataType == typeof(sbyte) || dataType == typeof(int) || dataType == typeof(short) || dataType == typeof(long)) return Convert.ChangeType(defIntValue, dataType);
                return DBNull.Value;
            }
            if (dataType == typeof(bool)) return Convert.ToBoolean(translateValue);
            if (dataType == typeof(string)) return Convert.ToString(translateValue);
            // Non-null values pass through int first, so a long target only ever receives values
            // within the int range.
            if (dataType == typeof(sbyte) || dataType == typeof(int) || dataType == typeof(short) || dataType == typeof(long)) return Convert.ChangeType(Convert.ToInt32(translateValue), dataType);
            return DBNull.Value;
        }

        internal object CheckStateToValue(CheckState checkState, Type dataType)
        {
            // Checked first, so with the flag on, an indeterminate state never reaches ToValue.
            if (IndeterminateIsDbNull && checkState == CheckState.Indeterminate)
            {
                return DBNull.Value;
            }

            var translateValue = checkState == CheckState.Checked ? Checked :
                checkState == CheckState.Unchecked ? Unchecked : Indeterminate;

            // The three defaults below matter only when the chosen translate value is null: true,
            // "True" and 1 for Checked; false, "False" and 0 for Unchecked; true, an empty string
            // and -1 for Indeterminate.
            var check = (checkState != CheckState.Unchecked);
            var strCheck = checkState == CheckState.Checked ? bool.TrueString :
                checkState == CheckState.Unchecked ? bool.FalseString : string.Empty;

            var intCheck = checkState == CheckState.Checked ? 1 :
                checkState == CheckState.Unchecked ? 0 : -1;

            // Example: Unchecked, with the default Unchecked = false and dataType int, gives
            // Convert.ToInt32(false) = 0 boxed as int, while dataType decimal gives DBNull.
            return ToValue(translateValue, check, strCheck, intCheck, dataType);
        }

        /// <summary>
        /// PropertyChanged event handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> object that contains the event arguments.</param>
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Handlers receive this instance as the sender; with no handler attached, the
            // null-conditional call does nothing.
            PropertyChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName fills in the calling property's name, for example "Checked" when
            // called from the Checked setter.
            OnPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
