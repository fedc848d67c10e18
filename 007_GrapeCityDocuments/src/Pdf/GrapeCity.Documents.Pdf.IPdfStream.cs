/*
 * A disposable holder that gives its filter name as a string, its decode parameters as an
 * IPdfDictHolder and the underlying Stream.
 */
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.IO;

namespace GrapeCity.Documents.Pdf
{

  internal interface IPdfStream : IDisposable
  {
    string FilterType { get; }

    IPdfDictHolder DecodeParams { get; }

    Stream Stream { get; }
  }
}
