using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// A sound stream: its sampling rate (R), channels (C), bits per sample (B) and encoding (E),
	/// with the samples kept in the stream.
	/// </summary>
	internal class SoundObject : ContentStream
	{
		public float SamplingRate { get; private set; }

		public int Channels { get; private set; } = 1;

		public int BitsPerSample { get; private set; } = 8;

		public string Encoding { get; private set; } = SoundEncodingFormat.Raw;

		internal override void Read(PdfStreamObject pso)
		{
			base.Read(pso);
			SamplingRate = pso.GetFloat("R", 0f);
			Channels = pso.GetInt("C", 1);
			BitsPerSample = pso.GetInt("B", 8);
			Encoding = pso.GetName("E", SoundEncodingFormat.Raw);
		}

		internal class Parser : PdfObjParser<SoundObject, PdfStreamObject>
		{
			public static readonly Parser Instance = new Parser();

			protected override bool TryParse(PdfParser parser, PdfStreamObject value, out SoundObject obj)
			{
				obj = new SoundObject();
				obj.Read(value);
				return true;
			}
		}
	}
}
