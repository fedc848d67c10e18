/*
 * Three exported providers tell the remote designer client which client-side types stand in for
 * server-side designers, editors and type converters. Each server type is identified by its full
 * name as a string. Each provider builds its definition array in a field initializer and returns
 * that same array from every GetDefinitions call. The strings are matched as written, so they must
 * equal the server type names exactly.
 */
using System.Collections.Generic;
using System.Composition;
using Microsoft.VisualStudio.WinForms.RemoteClient.TypeRouting;
using C1.Win.Design.Client.Designers.Generic;
using C1.Win.Design.Client.Designers.FlexGrid;
using C1.Win.Design.Client.Designers.Ribbon;
using C1.Win.Design.Client.Editors.FlexGrid;
using C1.Win.Design.Client.Editors.Ribbon;
using C1.Win.Design.Client.Editors.Win;
using C1.Win.Design.Client.Editors.InputPanel;
using C1.Win.Design.Client.Designers.InputPanel;

namespace C1.Win.Design.Client.TypeRouting
{
    /// <summary>
    /// With [Shared] the composition container hands out one instance, so the array is built once.
    /// </summary>
    [Shared]
    [ExportTypeRoutingDefinitionProvider]
    internal class C1DesignerRoutingDefinitionProvider : TypeRoutingDefinitionProvider
    {
        /// <summary>
        /// Generic component and control designers come first, then the FlexGrid, ribbon and input
        /// panel designers, each replaced on the client by the matching proxy designer.
        /// </summary>
        private readonly TypeRoutingDefinition[] _definitions = new TypeRoutingDefinition[]
        {
            //Generic
            RerouteDesigner<C1ComponentProxyDesigner>("C1.Win.Design.C1ComponentDesigner"),
            RerouteDesigner<C1ControlProxyDesigner>("C1.Win.Design.C1ControlDesigner"),
            //FlexGrid
            RerouteDesigner<C1FlexGridProxyDesigner>("C1.Win.FlexGrid.Design.C1FlexGridDesigner"),
            RerouteDesigner<C1RibbonProxyDesigner>("C1.Win.Ribbon.Design.C1RibbonDesigner"),
            RerouteDesigner<C1InputPanelProxyDesigner>("C1.Win.InputPanel.Design.C1InputPanelDesigner")
        };

        public override IEnumerable<TypeRoutingDefinition> GetDefinitions() => _definitions;
    }

    [Shared]
    [ExportTypeRoutingDefinitionProvider]
    internal class C1EditorRoutingDefinitionProvider : TypeRoutingDefinitionProvider
    {
        /// <summary>
        /// The FlexGrid entries use two namespaces, C1.Win.FlexGrid.Design and
        /// C1.Win.C1FlexGrid.Design, and GridStyleEditor maps to FlexGridStyleCollectionEditor;
        /// each string names a server type, so it stays as written even where client and server
        /// names differ.
        /// </summary>
        private readonly TypeRoutingDefinition[] _definitions = new TypeRoutingDefinition[]
        {
            RerouteEditor<IconCollectionEditor>("C1.Win.Design.IconCollectionEditor"),
            RerouteEditor<EditFlagsEditor>("C1.Win.FlexGrid.Design.EditFlagsEditor"),
            RerouteEditor<ScrollFlagsEditor>("C1.Win.FlexGrid.Design.ScrollFlagsEditor"),
            RerouteEditor<FlexGridColumnCollectionEditor>("C1.Win.C1FlexGrid.Design.GridColumnCollectionEditor"),
            RerouteEditor<FlexGridStyleCollectionEditor>("C1.Win.C1FlexGrid.Design.GridStyleEditor"),
            RerouteEditor<RibbonItemCollectionEditor>("C1.Win.Ribbon.Design.RibbonItemCollectionEditor"),
            RerouteEditor<RibbonGalleryItemCollectionEditor>("C1.Win.Ribbon.Design.RibbonGalleryItemCollectionEditor"),
            RerouteEditor<RibbonGroupCollectionEditor>("C1.Win.Ribbon.Design.RibbonGroupCollectionEditor"),
            RerouteEditor<RibbonTabCollectionEditor>("C1.Win.Ribbon.Design.RibbonTabCollectionEditor"),
            RerouteEditor<RibbonTabGroupCollectionEditor>("C1.Win.Ribbon.Design.RibbonTabGroupCollectionEditor"),
            RerouteEditor<InputPanelCollectionEditor>("C1.Win.InputPanel.Design.InputPanelCollectionEditor"),
            RerouteEditor<InputNavigatorItemsEditor>("C1.Win.InputPanel.Design.InputNavigatorItemsEditor")
        };

        public override IEnumerable<TypeRoutingDefinition> GetDefinitions() => _definitions;
    }

    [Shared]
    [ExportTypeRoutingDefinitionProvider]
    internal class C1TypeConverterRoutiingDefenitionProvider : TypeRoutingDefinitionProvider
    {
        /// <summary>
        /// Source and target share the full name C1.Framework.ThicknessConverter, so the client
        /// uses its own ThicknessConverter for that server converter.
        /// </summary>
        private readonly TypeRoutingDefinition[] _definitions = new TypeRoutingDefinition[]
        {
            RerouteTypeConverter<C1.Framework.ThicknessConverter>("C1.Framework.ThicknessConverter")
        };

        public override IEnumerable<TypeRoutingDefinition> GetDefinitions() => _definitions;
    }
}
