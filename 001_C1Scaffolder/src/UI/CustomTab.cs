/*
 * Supplies a property-grid tab that lists a component's properties and swaps in a
 * CustomPropertyDesc for each parsed setting that needs a text editor. The context overload first
 * asks a type converter for the properties; the other overloads use TypeDescriptor directly. Both
 * paths end in AdjustCustomProperties, so the same replacement applies whichever overload the grid
 * calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms.Design;
using C1.Web.Mvc;

namespace C1.Scaffolder.UI
{
    /// <summary>
    /// Contains property logic.
    /// </summary>
    public class CustomTab : PropertyTab
    {
        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context, object component, Attribute[] attributes)
        {
            if (context != null)
            {
                // Uses the converter of the property being edited when there is one (a nested
                // object), otherwise the component's own type converter.
                var converter = context.PropertyDescriptor != null ?
                    context.PropertyDescriptor.Converter :
                    TypeDescriptor.GetConverter(component);
                if (converter != null && converter.GetPropertiesSupported())
                {
                    return AdjustCustomProperties(component, converter.GetProperties(context, component, attributes));
                }
            }
            // Reached when there is no context or the converter does not expose properties, so the
            // plain TypeDescriptor lookup is used.
            return GetProperties(component, attributes);
        }

        public override PropertyDescriptorCollection GetProperties(object component, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties;
            // A null attribute array means no filtering, so the unfiltered TypeDescriptor overload
            // is used.
            if (attributes != null)
            {
                properties = TypeDescriptor.GetProperties(component, attributes);
            }
            else
            {
                properties = TypeDescriptor.GetProperties(component);
            }

            return AdjustCustomProperties(component, properties);
        }

        private PropertyDescriptorCollection AdjustCustomProperties(object component, PropertyDescriptorCollection properties)
        {
            // Copying into an array lets single entries be replaced at their original index while
            // every unmatched descriptor stays unchanged and in order.
            var propertyDescs = new PropertyDescriptor[properties.Count];
            properties.CopyTo(propertyDescs, 0);

            // Components that are not ISupportUpdater, or have no parsed setting, come back as an
            // unchanged copy of the incoming collection.
            var settingObj = component as ISupportUpdater;
            if (settingObj != null && settingObj.ParsedSetting != null)
            {
                var parsedProps = settingObj.ParsedSetting.Properties;
                for (int i = 0; i < parsedProps.Count; i++)
                {
                    var propName = parsedProps.Keys.ElementAt(i);
                    if (parsedProps[propName].NeedTextEditor)
                    {
                        // Find ignores case, so a parsed key "width" matches a "Width" property;
                        // keys with no matching property are skipped.
                        var node = properties.Find(propName, true);
                        if (node != null)
                        {
                            var index = properties.IndexOf(node);
                            // The replacement wraps the original descriptor together with the
                            // parsed value's string form and adds no extra attributes.
                            propertyDescs[index] = new CustomPropertyDesc(node, parsedProps[propName].Value.ToString(), new Attribute[0]);
                        }
                    }
                }
            }

            return new PropertyDescriptorCollection(propertyDescs);
        }

        public override PropertyDescriptorCollection GetProperties(object component)
        {
            return GetProperties(component, null);
        }

        public override string TabName
        {
            get { return "Properties"; }
        }

        public override Bitmap Bitmap
        {
            // The tab shows a blank 16×16 bitmap as its icon.
            get { return new Bitmap(16, 16); }
        }
    }
}
