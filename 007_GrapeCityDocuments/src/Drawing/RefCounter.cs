/*
 * Counts references from one; Release reports reaching zero.
 */
namespace GrapeCity.Documents.Drawing
{
  class RefCounter
  {
    long _counter = 1;
    internal void AddRef()
    {
      _counter += 1;
    }

    internal bool Release()
    {
      return (_counter -= 1) == 0;
    }
  }
}
