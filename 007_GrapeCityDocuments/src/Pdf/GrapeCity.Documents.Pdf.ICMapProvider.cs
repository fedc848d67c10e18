/*
 * A single lookup that returns a CMap for the given name.
 */
namespace GrapeCity.Documents.Pdf
{
  internal interface ICMapProvider
  {
    Text.CMap.CMap GetCMap(string name);
  }
}
