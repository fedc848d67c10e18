using System;
namespace GrapeCity.Documents.Tests {
public class TmpJ { [Xunit.Fact] public void J() {
  var g4 = RenderingTests.FaxG4(2,2);
  for (int n = g4.Length; n >= 2; n--) {
  var d = RenderingTests.Jbig2(g4.AsSpan(0, n).ToArray());
  try {
  var dec = new org.jpedal.jbig2.decoders.JBIG2StreamDecoder();
  dec.decodeJBIG2(d);
  var bm = dec.findPageSegement(1).PageBitmap;
  System.IO.File.AppendAllText("/tmp/v15_out.txt", "\n" + "OUT " + n + " " + Convert.ToHexString(bm.getData(true)) + " " + Convert.ToHexString(bm.getData(false)));
  } catch (Exception e) { System.IO.File.AppendAllText("/tmp/v15_out.txt", "\n" + "OUT " + n + " " + e.GetType().Name + " " + e.StackTrace.Split('\n')[0]); }
}}}}
