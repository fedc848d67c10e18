using System.IO;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

//Output Intents, Embedded ICC Profile (ISO 32000-2:2020 14.11.5, 14.11.4) 
namespace GrapeCity.Documents.Pdf
{
  /// <summary>
  /// Output intent dictionary that describes the intended output condition and can carry an ICC
  /// profile.
  /// </summary>
  internal class OutputIntent : PdfIndirectSerializableObject
  {
    public static string GTS_PDFX = "GTS_PDFX";

    public static string GTS_PDFA1 = "GTS_PDFA1";

    private static PdfMemoryStreamProvider s_sRGB;

    /// <summary>
    /// Loads the embedded sRGB profile once for every instance; the type fails to initialize if the
    /// resource is missing.
    /// </summary>
    static OutputIntent()
    {
      using (Stream stream = GrapeCity.Documents.Common.Util.GetResourceStreamEndsWith(GrapeCity.Documents.Common.Util.GetTypeAssembly(typeof(PdfDocument)), "sRGB.icm"))
      {
        byte[] data = new byte[stream.Length];
        // A single Read call is assumed to fill the whole buffer.
        stream.Read(data, 0, data.Length);
        s_sRGB = new PdfMemoryStreamProvider(data);
      }
    }


    string _subtype = GTS_PDFA1;

    private string _outputCondition;
    private string _outputConditionIdentifier;
    private string _registryName;
    private string _info;
    private ICCProfile _destOutputProfile;


    internal void Read(PdfDocument doc, IPdfDictHolder pdh)
    {
      PdfDocument.ParserLog?.BeginParseValue(GetType(), pdh);

      // The initial GTS_PDFA1 default is overwritten here even when S is missing from the
      // dictionary.
      _subtype = pdh.GetName("S", null);
      _outputConditionIdentifier = pdh.GetString("OutputConditionIdentifier", null);
      _outputCondition = pdh.GetString("OutputCondition", null);
      _registryName = pdh.GetString("RegistryName", null);
      _info = pdh.GetString("Info", null);
      _destOutputProfile = pdh.GetObject<ICCProfile, ICCProfile, PdfStreamObject>(doc, "DestOutputProfile", ICCProfile.Parser.Instance);

      PdfDocument.ParserLog?.EndOperation();
    }

    /// <summary>
    /// sRGB intent for PDF/A: a three-component profile backed by the embedded sRGB data.
    /// </summary>
    internal static OutputIntent CreateDefaultForPdfA()
    {
      return new OutputIntent()
      {
        OutputConditionIdentifier = "sRGB",
        Subtype = GTS_PDFA1,
        DestOutputProfile = new ICCProfile()
        {
          N = 3,
          Metadata = s_sRGB
        }
      };
    }

    /// <summary>
    /// Required. A name specifying the subtype of output intent dictionary that shall be used 
    /// An output intent whose OutputCondition value is GTS_PDFX only if it matches the standard to which the file conforms. 
    /// PDF/X reader includes support for identifying output intents by means of either the S optional
    /// entry or the OutputConditionIdentifier entry. Otherwise, the output intent is identified by means of ‘GTS_PDFX’. 
    /// </summary>
    public string Subtype
    {
      get => _subtype;
      set => _subtype = value;
    }

    /// <summary>
    /// Optional. A string identifying the intended output device or production condition in human-readable form.
    /// 
    /// </summary>
    public string OutputCondition
    {
      get => _outputCondition;
      set => _outputCondition = value;
    }

    public string OutputConditionIdentifier
    {
      get => _outputConditionIdentifier;
      set => _outputConditionIdentifier = value;
    }

    public string RegistryName
    {
      get => _registryName;
      set => _registryName = value;
    }

    public string Info
    {
      get => _info;
      set => _info = value;
    }

    public ICCProfile DestOutputProfile
    {
      get => _destOutputProfile;
      set => _destOutputProfile = value;
    }

    internal class Parser : PdfObjParser<OutputIntent, IPdfDictHolder>
    {
      public static readonly Parser Instance = new Parser();

      /// <summary>
      /// Always succeeds; problems inside the dictionary go to the parser log, not to the return
      /// value.
      /// </summary>
      protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out OutputIntent obj)
      {
        obj = new OutputIntent();
        obj.Read(parser.Doc, value);
        return true;
      }
    }
  }
}
