/*
 * Declares resource definitions as abstract types that only carry attributes. All pulls in both
 * the scripts and styles of the nested TransposedGrid definition, which lists four script names
 * and inherits the base Grid definition.
 */
using C1.Web.Mvc.WebResources;
using SmartAssembly.Attributes;

namespace C1.Web.Mvc.TransposedGrid.WebResources
{
        [DoNotObfuscateType]
        internal abstract class Definitions
    {
        /// <summary>
        /// The definition for TransposedGrid resource.
        /// </summary>
        [Scripts(   typeof(TransposedGrid)
                )]
        [Styles(    typeof(TransposedGrid)
                )]
        public abstract class All
        {
        }
            /// <summary>
            /// Names are joined from helper prefixes, e.g. Mvc + "Grid.Transposed" gives
            /// C1.Web.Mvc.TransposedGrid.ClientRelease.Mvc.Grid.Transposed.
            /// </summary>
            [Scripts(   TransposedGridWebResourcesHelper.WijmoJs + "wijmo.grid.transposed",
                        TransposedGridWebResourcesHelper.Shared + "Grid.Transposed", 
                        TransposedGridWebResourcesHelper.Mvc    + "Grid.Transposed",
                        TransposedGridWebResourcesHelper.Mvc    + "Cast.grid.transposed"
                    )]
            public abstract class TransposedGrid : C1.Web.Mvc.WebResources.Definitions.Grid
            {
            }
    }
}
