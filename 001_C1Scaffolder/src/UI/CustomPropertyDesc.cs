/*
 * Presents an existing property descriptor as an always-writable string property. The name and
 * component type come from the wrapped descriptor, reads return the string supplied at
 * construction, and writes go to the matching property in the component's parsed setting through
 * AdjustRenderedText.
 */
namespace C1.Scaffolder.UI
{
    using System;
    using System.ComponentModel;

    internal class CustomPropertyDesc : PropertyDescriptor
    {
        private PropertyDescriptor baseDesc;
        private string value;
        public CustomPropertyDesc(PropertyDescriptor old, string oldStringValue, params Attribute[] attrs)
            : base(old.Name, attrs)
        {
            this.value = oldStringValue;
            this.baseDesc = old;
        }

        public override Type ComponentType
        {
            get { return this.baseDesc.ComponentType; }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type PropertyType
        {
            get { return typeof(string); }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        /// <summary>
        /// Returns the string given at construction whatever the component; SetValue does not
        /// change it.
        /// </summary>
        public override object GetValue(object component)
        {
            return this.value;
        }

        public override void ResetValue(object component)
        {
        }

        /// <summary>
        /// Components that are not ISupportUpdater, or that have no ParsedSetting, are ignored. The
        /// property is looked up by this descriptor's name, which is the wrapped descriptor's name.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            C1.Web.Mvc.ISupportUpdater vmodel = component as C1.Web.Mvc.ISupportUpdater;
            if (vmodel != null && vmodel.ParsedSetting != null)
            {
                C1.Web.Mvc.MVCProperty pro = vmodel.ParsedSetting.Properties[this.Name];
                pro.AdjustRenderedText(value);
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }
    }
}
