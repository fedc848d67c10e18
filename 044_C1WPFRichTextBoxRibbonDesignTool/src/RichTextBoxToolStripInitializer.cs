/*
 * Supplies the tool-strip counterpart of the ribbon initializer and two context-menu providers
 * that offer a reset command. RichTextBoxToolStripInitializer fills a tool strip from
 * DefaultToolStripTools.xml by passing every root child to RichTextBoxRibbonInitializer.AddTool.
 * Each provider adds one menu action that reruns the matching ResetTools on the primary selection.
 */
using C1.WPF.RichTextBox.Ribbon.DesignTools.Resources;
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Interaction;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;
using Microsoft.VisualStudio.DesignTools.Extensibility.Model;
using System.Reflection;
using System.Xml.Linq;

namespace C1.WPF.RichTextBox.Ribbon.DesignTools
{
    internal class RichTextBoxToolStripInitializer : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item, EditingContext context)
        {
            ResetTools(item, context);
        }

        /// <summary>
        /// Unlike the ribbon version, this builds a flat list with no tabs or groups; every root
        /// element becomes a tool or a separator.
        /// </summary>
        internal static void ResetTools(ModelItem item, EditingContext context)
        {
            // Clearing first makes a reset replace the strip's content.
            item.Content.Collection.Clear();
            var assembly = typeof(RichTextBoxToolStripInitializer).Assembly;
            var tempsStream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Resources.DefaultToolStripTools.xml");
            var document = XDocument.Load(tempsStream);
            foreach (var elem in document.Root.Elements())
            {
                RichTextBoxRibbonInitializer.AddTool(item, elem, context);
            }
        }
    }

    internal class RichTextBoxRibbonResetToolsContextMenuProvider : PrimarySelectionContextMenuProvider
    {
        public RichTextBoxRibbonResetToolsContextMenuProvider()
        {
            // The label comes from the resource table, and the same label is shared by both
            // providers.
            var resetTools = new MenuAction(Resources.Resources.ResetToolsLabel);
            resetTools.Execute += OnResetTools;
            Items.Add(resetTools);
        }

        private void OnResetTools(object sender, MenuActionEventArgs e)
        {
            // Rebuilds the selected ribbon. The attribute table registers this provider only for
            // the ribbon type.
            RichTextBoxRibbonInitializer.ResetTools(e.Selection.PrimarySelection, e.Context);
        }
    }

    internal class RichTextBoxToolStripResetToolsContextMenuProvider : PrimarySelectionContextMenuProvider
    {
        public RichTextBoxToolStripResetToolsContextMenuProvider()
        {
            var resetTools = new MenuAction(Resources.Resources.ResetToolsLabel);
            resetTools.Execute += OnResetTools;
            Items.Add(resetTools);
        }

        private void OnResetTools(object sender, MenuActionEventArgs e)
        {
            // Rebuilds the selected tool strip. This provider is registered only for the
            // tool-strip type.
            RichTextBoxToolStripInitializer.ResetTools(e.Selection.PrimarySelection, e.Context);
        }
    }
}
