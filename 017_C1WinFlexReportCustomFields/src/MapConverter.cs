/*
 * Lets a property grid expand an object and list its properties, hiding GenericTileSource whenever
 * the object's TileSource value is anything but Generic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace C1.Win.FlexReport.CustomFields
{
    class MapConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var propertyDescriptors = base.GetProperties(context, value, attributes);
            // A new, non-read-only collection is built from the base descriptors so that one can
            // be removed below without altering the base result.
            var descriptor = new PropertyDescriptorCollection( propertyDescriptors.Cast<PropertyDescriptor>().ToArray(), false );
            
            var tileSourceDescriptor = propertyDescriptors["TileSource"];
            // Objects without a TileSource property keep every base property.
            if (tileSourceDescriptor != null)
            {
                var tileSource = (Maps.TileSource)tileSourceDescriptor.GetValue(value);
                if (tileSource != Maps.TileSource.Generic)
                {
                    var genericTypeSourceDescriptor = descriptor["GenericTileSource"];
                    // Removal is skipped when no GenericTileSource property exists.
                    if (genericTypeSourceDescriptor != null)
                    {
                        descriptor.Remove(genericTypeSourceDescriptor);
                    }
                }
            }
            return descriptor;
        }
    }
}
