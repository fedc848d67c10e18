/*
 * Registers a type routing definition that maps the designer type name string to the server-side
 * C1FlexGridDesigner class. The definitions array is built once per instance and returned on every
 * GetDefinitions call.
 */
using Microsoft.DotNet.DesignTools.TypeRouting.Routers;
using System.Collections.Generic;
using System.Composition;
using WinFormsSurface.Core.TypeRouting;

namespace C1.Win.FlexGrid.Design.Server.TypeRouting
{
    /// <summary>
    /// Shared makes the composition container reuse one instance for every import of this provider.
    /// </summary>
    [Shared, ExportTypeRoutingDefinitionProvider]
    internal class C1FlexGridDesignerRoutingDefinitionProvider : TypeRoutingDefinitionProvider
    {
        private readonly TypeRoutingDefinition[] _definitions = new TypeRoutingDefinition[]
        {
            RerouteDesigner<Designers.C1FlexGridDesigner>("C1.Win.FlexGrid.Design.C1FlexGridDesigner"),
        };

        public override IEnumerable<TypeRoutingDefinition> GetDefinitions()
        {
            return _definitions;
        }
    }
}
