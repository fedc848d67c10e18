using SmartAssembly.Attributes;
using System.Reflection;

namespace GrapeCity.Documents.Pdf.Graphics
{
  [DoNotObfuscateType, Obfuscation(ApplyToMembers = true)]
  internal enum ProcSet
  {
    None = 0,

    /// <summary>
    /// The flags combine with OR; All is 31, which is 1|2|4|8|16, every set.
    /// </summary>
    All = 31,

    PDF = 1,

    /**
     * Text font operators.
     */
    Text = 2,


    /**
     * Image operators.
     */
    ImageB = 4,


    /**
     * Image operators.
     */
    ImageC = 8,


    /**
     * Image operators.
     */
    ImageI = 16
  }
}
