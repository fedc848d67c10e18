/*
 * Tab orders for annotations: by row, by column, or by structure, valued 0 to 2.
 */
namespace GrapeCity.Documents.Pdf
{
  internal enum AnnotationsTabsOrder
  {
    RowOrder,
    ColumnOrder,
    StructureOrder,
  }
}
