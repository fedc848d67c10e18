/*
 * Wraps an existing PropertyDescriptor and forwards nearly every query and operation to it, so
 * subclasses can replace single members while inheriting the rest. The wrapped descriptor is fixed
 * at construction. Attributes, metadata, value access, reset, serialization checks and change
 * subscriptions all reach it, except SupportsChangeEvents, which is hard-coded.
 */
using System;
using System.ComponentModel;

namespace C1.Win.Input.Utils
{
    internal class GenericPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The base constructor receives the owner as well, seeding the inherited name and
        /// attributes before the owner is stored.
        /// </summary>
        internal GenericPropertyDescriptor(PropertyDescriptor ownerDescriptor) : base(ownerDescriptor)
        {
            this.OwnerDescriptor = ownerDescriptor;
        }
        /// <summary>
        /// Set only in the constructor; every forwarding member dereferences it.
        /// </summary>
        protected PropertyDescriptor OwnerDescriptor
        {
            get; private set;
        }

        #region overrides
        /// <summary>
        /// Answers from the owner at each read rather than from the attributes the base class
        /// stored.
        /// </summary>
        public override AttributeCollection Attributes
        {
            get
            {
                return this.OwnerDescriptor.Attributes;
            }
        }

        public override string Category
        {
            get
            {
                return this.OwnerDescriptor.Category;
            }
        }

        public override Type ComponentType
        {
            get
            {
                return this.OwnerDescriptor.ComponentType;
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                return this.OwnerDescriptor.Converter;
            }
        }

        public override string Description
        {
            get
            {
                return this.OwnerDescriptor.Description;
            }
        }

        public override bool DesignTimeOnly
        {
            get
            {
                return this.OwnerDescriptor.DesignTimeOnly;
            }
        }

        public override string DisplayName
        {
            get
            {
                return this.OwnerDescriptor.DisplayName;
            }
        }

        public override bool IsBrowsable
        {
            get
            {
                return this.OwnerDescriptor.IsBrowsable;
            }
        }

        public override bool IsLocalizable
        {
            get
            {
                return this.OwnerDescriptor.IsLocalizable;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return this.OwnerDescriptor.IsReadOnly;
            }
        }

        public override string Name
        {
            get
            {
                return this.OwnerDescriptor.Name;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return this.OwnerDescriptor.PropertyType;
            }
        }

        /// <summary>
        /// Declared without override, so it hides rather than replaces the base member: only code
        /// holding this type sees the owner's value, while code holding a plain PropertyDescriptor
        /// gets the base implementation.
        /// </summary>
        public System.ComponentModel.DesignerSerializationVisibility SerializationVisibility
        {
            get
            {
                return this.OwnerDescriptor.SerializationVisibility;
            }
        }

        /// <summary>
        /// Handlers are registered on the owner for the given component, so RemoveValueChanged must
        /// receive the same component and handler to detach them.
        /// </summary>
        public override void AddValueChanged(object component, EventHandler handler)
        {
            this.OwnerDescriptor.AddValueChanged(component, handler);
        }

        public override bool CanResetValue(object component)
        {
            return this.OwnerDescriptor.CanResetValue(component);
        }

        public override object GetEditor(Type editorBaseType)
        {
            return this.OwnerDescriptor.GetEditor(editorBaseType);
        }

        /// <summary>
        /// Returns the owner's raw value; ValuePropertyDescriptor overrides this to transform it.
        /// </summary>
        public override object GetValue(object component)
        {
            return this.OwnerDescriptor.GetValue(component);
        }

        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            this.OwnerDescriptor.RemoveValueChanged(component, handler);
        }

        public override void ResetValue(object component)
        {
            this.OwnerDescriptor.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            this.OwnerDescriptor.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return this.OwnerDescriptor.ShouldSerializeValue(component);
        }

        /// <summary>
        /// Reports true whatever the owner supports; change notifications come only through the
        /// forwarded AddValueChanged subscription.
        /// </summary>
        public override bool SupportsChangeEvents
        {
            get
            {
                return true;
            }
        }
        #endregion
    }
}
