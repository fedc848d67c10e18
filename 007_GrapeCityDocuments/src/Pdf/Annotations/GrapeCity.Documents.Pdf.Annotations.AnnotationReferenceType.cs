/*
 * Two kinds of link from one annotation to another: Reply at 0 and Group at 1.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
  internal enum AnnotationReferenceType
  {
    Reply,
    Group
  }
}
