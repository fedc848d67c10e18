/*
 * Edits the input panel's item collection in the designer. New items are created through the
 * designer host, so they become sited components that their own designers can initialise. The
 * types offered come from the panel that owns the edited collection, found by applying the editor
 * context's property descriptor to its instance. The nested factory exports the editor under its
 * class name, and the list allows one selected item at a time.
 */
using C1.Win.InputPanel.Design.Server.Util;
using Microsoft.DotNet.DesignTools.Editors;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace C1.Win.InputPanel.Design.Server.Editors
{
    class InputPanelCollectionEditor : CollectionEditor
    {
        public InputPanelCollectionEditor(IServiceProvider serviceProvider, Type collectionType) : base(serviceProvider, collectionType)
        { }

        protected override object CreateInstance(Type itemType)
        {
            object itemInstance = null;
            // With a host, CreateComponent adds the item to the container and sites it, and its
            // designer's InitializeNewComponent then sets it up with no default values. Without a
            // host, the base creates a plain instance.
            var host = (System.ComponentModel.Design.IDesignerHost)GetService(typeof(System.ComponentModel.Design.IDesignerHost));
            if(host != null)
            {
                itemInstance = host.CreateComponent(itemType, null);
                if(itemInstance != null)
                {
                    var component = host.GetDesigner((System.ComponentModel.IComponent)itemInstance) as System.ComponentModel.Design.IComponentInitializer;
                    if (component != null)
                        component.InitializeNewComponent(null);
                }
            }
            else
                itemInstance = base.CreateInstance(itemType);

                return itemInstance;
        }

        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }

        /// <summary>
        /// Exported under the editor's name so the design surface can find this factory and build
        /// the editor for a given collection type.
        /// </summary>
        [ExportCollectionEditorFactory(nameof(InputPanelCollectionEditor))]
        class Factory : CollectionEditor.CollectionEditorFactory
        {
            public override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new InputPanelCollectionEditor(serviceProvider, collectionType);
            }
        }

        /// <summary>
        /// The item types come from the panel that owns the edited collection; none when GetTypes
        /// returns null for an empty list.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            var inputComponentCollection = GetInputComponentCollection();
            // Null is returned when there is no context or collection, or when the collection has
            // no owning panel.
            var input = inputComponentCollection?.InputPanel;
            if (input != null)
                return TypeItem.GetTypes(input.GetEditorNewItemTypes())?.ToArray();
            else
                return null;
        }

        protected override IList GetObjectsFromInstance(object instance)
        {
            // Null for a null instance; otherwise a one-element list, so each created instance
            // counts as a single object.
            ArrayList itemsList = null;
            if (instance != null)
            {
                itemsList = new ArrayList();
                itemsList.Add(instance);
            }
            return itemsList;
        }

        protected override string GetDisplayText(object value)
        {
            // Uses the item's own editor caption when it has one; other objects and empty captions
            // fall back to the base text.
            var listItem = value as IInputComponent;
            if (listItem != null)
            {
                var text = listItem.GetEditorCaption();
                if (!string.IsNullOrEmpty(text))
                    return text;
            }

            return base.GetDisplayText(value);
        }

        IInputComponent GetInputComponent()
        {
            return Context?.Instance as IInputComponent;
        }

        InputComponentCollection GetInputComponentCollection()
        {
            // Yields the current value of the edited property; null when the context, instance or
            // descriptor is missing, or when the value is not an InputComponentCollection.
            InputComponentCollection inputComponentCollection = null;
            if (Context != null)
            {
                object instance = Context.Instance;
                var propertyDescriptor = Context.PropertyDescriptor;
                if (instance != null && propertyDescriptor != null)
                {
                    inputComponentCollection = propertyDescriptor.GetValue(instance) as InputComponentCollection;
                }
            }
            return inputComponentCollection;
        }
    }
}
