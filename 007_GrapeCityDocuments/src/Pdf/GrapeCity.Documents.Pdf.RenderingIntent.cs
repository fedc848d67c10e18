/*
 * Four color rendering intents, AbsoluteColorimetric at 0 through Perceptual at 3.
 */
using SmartAssembly.Attributes;
using System.Reflection;

namespace GrapeCity.Documents.Pdf
{
  [DoNotObfuscateType, Obfuscation(ApplyToMembers = true)]
  internal enum RenderingIntent
  {
    AbsoluteColorimetric,
    RelativeColorimetric,
    Saturation,
    Perceptual
  }
}
