/*
 * Declares one parameterless void Run method that an implementer supplies as a unit of work.
 */
namespace GrapeCity.Documents.Imaging.Jpeg2k
{
  internal interface IThreadRunnable
  {
    void Run();
  }
}
