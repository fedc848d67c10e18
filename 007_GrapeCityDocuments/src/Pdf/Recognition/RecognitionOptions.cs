/*
 * Holds the tunable float coefficients for text recognition plus a callback reference. Each
 * coefficient is a plain get/set property over a private field that starts at a default, and no
 * setter validates or clamps the value it is given.
 */
namespace GrapeCity.Documents.Pdf.Recognition
{
	internal class RecognitionOptions
	{
		public float KoefPrecision
		{
			get
			{
				return _koefPrecision;
			}
			set
			{
				_koefPrecision = value;
			}
		}

		public float KoefTokenization
		{
			get
			{
				return _koefTokenization;
			}
			set
			{
				_koefTokenization = value;
			}
		}

		public float KoefLinearization
		{
			get
			{
				return _koefLinearization;
			}
			set
			{
				_koefLinearization = value;
			}
		}

		public float KoefLinearizationIntersection
		{
			get
			{
				return _koefLinearizationIntersection;
			}
			set
			{
				_koefLinearizationIntersection = value;
			}
		}

		public float KoefClustering
		{
			get
			{
				return _koefClustering;
			}
			set
			{
				_koefClustering = value;
			}
		}

		public float KoefTokensIntersection
		{
			get
			{
				return _koefTokensIntersection;
			}
			set
			{
				_koefTokensIntersection = value;
			}
		}

		public float KoefInterlineChange
		{
			get
			{
				return _koefInterlineChange;
			}
			set
			{
				_koefInterlineChange = value;
			}
		}

		public float KoefSpacing
		{
			get
			{
				return _koefSpacing;
			}
			set
			{
				_koefSpacing = value;
			}
		}

		/// <summary>
		/// The initial field values match the c_Def constants below one for one (for example 0.25
		/// for precision and 0.91 for token intersection), so a new instance starts at the
		/// defaults; changing a field initializer without its constant makes the two diverge.
		/// </summary>
		float _koefPrecision = 0.25f;
		float _koefTokenization = 0.08f;
		float _koefLinearization = 0.8f;
		float _koefLinearizationIntersection = 0.9f;
		float _koefClustering = 0.8f;
		float _koefTokensIntersection = 0.91f;
		float _koefInterlineChange = 0.2f;
		float _koefSpacing = 0.15f;

		/// <summary>
		/// A plain field rather than a property; it stays null until assigned.
		/// </summary>
		internal IRecognitionCallback Callback;

		const float c_DefKoefPrecision = 0.25f;
		const float c_DefKoefTokenization = 0.08f;
		const float c_DefKoefSpacing = 0.15f;
		const float c_DefKoefLinearization = 0.8f;
		const float c_DefKoefLinearizationIntersection = 0.9f;
		const float c_DefKoefClustering = 0.8f;
		const float c_DefKoefTokensIntersection = 0.91f;
		const float c_DefInterlineChange = 0.2f;
	}
}
