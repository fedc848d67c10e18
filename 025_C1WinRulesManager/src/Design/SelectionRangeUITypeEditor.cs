/*
 * Collection editor for selection ranges that offers three concrete range types in its add list
 * and creates a default instance of whichever type is picked.
 */
using System;
using SmartAssembly.Attributes;
using System.Reflection;

namespace C1.Win.RulesManager.Design
{
    [DoNotObfuscateType, Obfuscation(Exclude = true, ApplyToMembers = true)]
    class SelectionRangeUITypeEditor : System.ComponentModel.Design.CollectionEditor
    {
        public SelectionRangeUITypeEditor(Type type) : base(type)
        {
        }

        protected override object CreateInstance(Type itemType)
        {
            // Types are compared exactly, so any type other than the three listed gets null.
            if (itemType == typeof(FieldRange))
            {
                return new FieldRange();
            }
            else if (itemType == typeof(ItemRange))
            {
                return new ItemRange();
            }
            else if (itemType == typeof(CustomItemRange))
            {
                return new CustomItemRange();
            }
            return null;
        }

        /// <summary>
        /// The order here sets the order of the choices in the editor's add list. Each type listed
        /// needs a matching branch in CreateInstance, or adding it yields null.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            return new Type[] { typeof(FieldRange), typeof(ItemRange), typeof(CustomItemRange) };
        }
    }
}
