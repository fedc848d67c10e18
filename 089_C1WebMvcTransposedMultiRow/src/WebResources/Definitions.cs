using System.Diagnostics.CodeAnalysis;
using C1.Web.Mvc.Grid.WebResources;
using C1.Web.Mvc.WebResources;
using SmartAssembly.Attributes;

namespace C1.Web.Mvc.TransposedMultiRow.WebResources
{
	[DoNotObfuscateType]
	abstract partial class Definitions
	{
		
		[Scripts(typeof(TransposedMultiRow))]
		[Styles(typeof(TransposedMultiRow))]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
		public abstract partial class All
		{
		}

		[Scripts(new string[] {
				TransposedMultiRowWebResourcesHelper.WijmoJs + "wijmo.grid.transposedmultirow",
				
				TransposedMultiRowWebResourcesHelper.Shared + "Grid.TransposedMultiRow",
				TransposedMultiRowWebResourcesHelper.Mvc + "Grid.TransposedMultiRow",
				TransposedMultiRowWebResourcesHelper.Mvc + "Cast.grid.transposedmultirow"
			})]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
      public abstract partial class TransposedMultiRow : C1.Web.Mvc.WebResources.Definitions.Grid
		{
		}

	}
}
