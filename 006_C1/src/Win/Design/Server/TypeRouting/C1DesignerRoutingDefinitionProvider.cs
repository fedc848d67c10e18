/*
 * Supplies the design-tools host with type-routing definitions that pair the two designer type
 * names with the C1ComponentDesigner and C1ControlDesigner classes.
 */
using System.Collections.Generic;
using System.Composition;
using C1.Win.Design.Server.Designers.Generic;
using WinFormsSurface.Core.TypeRouting;

namespace C1.Win.Design.Server.TypeRouting
{
    [Shared]
    [ExportTypeRoutingDefinitionProvider]
    internal class C1DesignerRoutingDefinitionProvider : TypeRoutingDefinitionProvider
    {
        public override IEnumerable<TypeRoutingDefinition> GetDefinitions()
        {
            return _definitions;
        }

        /// <summary>
        /// The array is built once per instance, and GetDefinitions returns that same array on
        /// every call.
        /// </summary>
        readonly TypeRoutingDefinition[] _definitions = new[]{
            RerouteDesigner<C1ComponentDesigner>("C1.Win.Design.C1ComponentDesigner"),
            RerouteDesigner<C1ControlDesigner>("C1.Win.Design.C1ControlDesigner"),
        };
    }
}
