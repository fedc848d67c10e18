/*
 * Wraps an owner descriptor so bound values pass through two delegates: GetValue runs the owner's
 * value through the parse delegate, and SetValue runs the incoming value through the format
 * delegate before writing it to the owner. The property type is reported as object whatever the
 * owner's type is.
 */
using System;
using System.ComponentModel;

namespace C1.Win.Input.Utils
{
    internal class ValuePropertyDescriptor : GenericPropertyDescriptor
    {
        private BindingValueChangeDelegate _formatDelegate;
        private BindingValueChangeDelegate _parseDelegate;

        internal ValuePropertyDescriptor(PropertyDescriptor ownerDescriptor,
            BindingValueChangeDelegate formatDelegate, BindingValueChangeDelegate parseDelegate) : base(ownerDescriptor)
        {
            _formatDelegate = formatDelegate;
            _parseDelegate = parseDelegate;
        }

        #region overrides
        public override Type PropertyType
        {
            get
            {
                return typeof(System.Object);
            }
        }

        public override object GetValue(object component)
        {
            return _parseDelegate(this.OwnerDescriptor.GetValue(component));
        }

        public override void SetValue(object component, object value)
        {
            // When both the stored and incoming values are null or DBNull, the method returns
            // early, so the format delegate is not called and the owner is left untouched.
            var oldValue = this.OwnerDescriptor.GetValue(component);
            // do not allow to transform db-null or null value to actual value
            if (oldValue == null || oldValue is System.DBNull) // null value is checked to support non-strict data types (nullable types, reference types, etc.).
                if (value == null || value is System.DBNull)
                    return;
            var newValue = _formatDelegate(value);
            this.OwnerDescriptor.SetValue(component, newValue);
        }
        #endregion
    }
}
