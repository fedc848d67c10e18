/*
 * Builds a ribbon's default content in the designer model from an XML resource embedded in this
 * assembly. InitializeDefaults sets the alignment and then calls ResetTools. ResetTools clears the
 * item and rebuilds tabs, groups, size definitions and tools from DefaultRibbonTools.xml. The
 * reset context-menu provider calls the same method, so a reset discards whatever the ribbon held.
 * AddTool is shared with the tool-strip initializer and turns one XML element into a model item by
 * its element name.
 */
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;
using Microsoft.VisualStudio.DesignTools.Extensibility.Model;
using System.Reflection;
using System.Xml.Linq;

namespace C1.WPF.RichTextBox.Ribbon.DesignTools
{
    internal class RichTextBoxRibbonInitializer : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item, EditingContext context)
        {
            // The value is set through the model as the string "Top".
            item.Properties["VerticalAlignment"].SetValue("Top");
            ResetTools(item, context);
        }

        /// <summary>
        /// Clears the item first, so running it again replaces the content rather than adding to
        /// it.
        /// </summary>
        internal static void ResetTools(ModelItem item, EditingContext context)
        {
            item.Content.Collection.Clear();
            var assembly = typeof(RichTextBoxRibbonInitializer).Assembly;
            // The manifest name is the assembly name plus ".Resources.DefaultRibbonTools.xml". For
            // an assembly named A this is "A.Resources.DefaultRibbonTools.xml", and the embedded
            // resource must carry exactly that name.
            var tempsStream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Resources.DefaultRibbonTools.xml");
            var document = XDocument.Load(tempsStream);
            // Only RibbonTabItem children of the root are read; other root children are skipped.
            foreach (var elem in document.Root.Elements("RibbonTabItem"))
            {
                // Reading .Value requires the Header attribute; if it is absent the call throws
                // NullReferenceException.
                var header = elem.Attribute("Header").Value;
                var ribbonTabItem = ModelFactory.CreateItem(context, new TypeIdentifier("C1.WPF.Ribbon.RibbonTabItem"));
                ribbonTabItem.Properties["Header"].SetValue(header);
                foreach (var group in elem.Elements("RibbonGroup"))
                {
                    var groupHeader = group.Attribute("Header").Value;
                    var ribbonGroup = ModelFactory.CreateItem(context, new TypeIdentifier("C1.WPF.Ribbon.RibbonGroup"));
                    ribbonGroup.Properties["Header"].SetValue(groupHeader);
                    // Each child of a group is handled in one of three ways, and tools keep their
                    // XML order.
                    foreach(var element in group.Elements())
                    {
                        // The XName is compared with a plain string, so only names without an XML
                        // namespace match.
                        if(element.Name == "RibbonGroup.GroupSizeDefinitions")
                        {
                            foreach(var groupDefElem in element.Elements())
                            {
                                if (groupDefElem.Name == "RibbonGroupSizeDefinition")
                                {
                                    var groupSizeDef = ModelFactory.CreateItem(context, new TypeIdentifier("C1.WPF.Ribbon.RibbonGroupSizeDefinition"));
                                    foreach(var toolSizeDefElem in groupDefElem.Elements())
                                    {
                                        if(toolSizeDefElem.Name == "RibbonToolSizeDefinition")
                                        {
                                            var toolSizeDef = ModelFactory.CreateItem(context, new TypeIdentifier("C1.WPF.Ribbon.RibbonToolSizeDefinition"));
                                            // Size is passed as the attribute's raw text.
                                            toolSizeDef.Properties["Size"].SetValue(toolSizeDefElem.Attribute("Size").Value);
                                            groupSizeDef.Content.Collection.Add(toolSizeDef);
                                        }
                                    }
                                    // Size definitions go into the GroupSizeDefinitions property,
                                    // not into the group's visible content.
                                    ribbonGroup.Properties["GroupSizeDefinitions"].Collection.Add(groupSizeDef);
                                }
                            }
                        }
                        else if (element.Name == "C1ToolStrip")
                        {
                            // A C1ToolStrip element becomes a nested strip, and its children are
                            // added as tools inside it.
                            var c1ToolStrip = ModelFactory.CreateItem(context, new TypeIdentifier("C1.WPF.Ribbon.C1ToolStrip"));
                            foreach(var tool in element.Elements())
                            {
                                AddTool(c1ToolStrip, tool, context);
                            }
                            ribbonGroup.Content.Collection.Add(c1ToolStrip);
                        }
                        else
                        {
                            // Any other element is treated as a tool placed directly in the group.
                            AddTool(ribbonGroup, element, context);
                        }
                    }
                    // Each group is added to its tab only after it is fully built; each tab is
                    // added to the ribbon the same way.
                    ribbonTabItem.Content.Collection.Add(ribbonGroup);
                }
                item.Content.Collection.Add(ribbonTabItem);
            }
        }

        /// <summary>
        /// Adds one tool, named by elem, to the content of item.
        /// </summary>
        internal static void AddTool(ModelItem item, XElement elem, EditingContext context)
        {
            // Separators come from the C1.WPF.Ribbon namespace, unlike the other tools.
            if (elem.Name == "C1ToolSeparator")
            {
                var c1ToolSeparator = ModelFactory.CreateItem(context, new TypeIdentifier("C1.WPF.Ribbon.C1ToolSeparator"));
                item.Content.Collection.Add(c1ToolSeparator);
                return;
            }
            // The type name is "C1.WPF.RichTextBox.Ribbon." plus the element's local name. For
            // example, an element named Foo resolves to "C1.WPF.RichTextBox.Ribbon.Foo".
            var tool = ModelFactory.CreateItem(context, new TypeIdentifier("C1.WPF.RichTextBox.Ribbon." + elem.Name.LocalName));
            if(tool != null)
            {
                item.Content.Collection.Add(tool);
            }
        }
    }
}
