using System.Collections.Generic;
using System.Composition;
using WinFormsSurface.Core.TypeRouting;

namespace C1.Win.InputPanel.Design.Server.TypeRouting
{
    /// <summary>
    /// Shared MEF export that reroutes the designer type name used on the client to this server
    /// designer.
    /// </summary>
    [Shared]
    [ExportTypeRoutingDefinitionProvider]
    internal class C1InputPanelDesignerRoutingDefinitionProvider : TypeRoutingDefinitionProvider
    {
        /// <summary>
        /// The string must match the designer type name exactly, or the routing never applies.
        /// </summary>
        private readonly TypeRoutingDefinition[] _definitions = new TypeRoutingDefinition[]
        {
            RerouteDesigner<C1InputPanelDesigner>("C1.Win.InputPanel.Design.C1InputPanelDesigner"),
        };

        public override IEnumerable<TypeRoutingDefinition> GetDefinitions()
        {
            return _definitions;
        }
    }
}
