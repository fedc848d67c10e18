namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// An enum value read from a PDF name.
	/// </summary>
	internal struct PdfEnum<TEnum> where TEnum : struct
	{
		public readonly TEnum Value;

		public PdfEnum(TEnum value)
		{
			Value = value;
		}

		public static implicit operator TEnum(PdfEnum<TEnum> e)
		{
			return e.Value;
		}

		public override string ToString()
		{
			return Value.ToString();
		}
	}
}
