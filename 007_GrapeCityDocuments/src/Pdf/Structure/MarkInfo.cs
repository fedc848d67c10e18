using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Structure
{
	/// <summary>
	/// Structure document's marked content.
	/// </summary>
	internal class MarkInfo : PdfIndirectSerializableObject
	{
		#region object model

		bool? _marked;

		bool? _userProperties;

		bool? _suspects;

		#endregion

		#region internal

		/// <summary>
		/// Each missing entry stays null, which keeps "absent" apart from an explicit false so the
		/// default applies.
		/// </summary>
		internal void Read(IPdfDictHolder pdh)
		{
			_marked = pdh.GetBool(PdfName.Marked, null);
			_userProperties = pdh.GetBool(PdfName.UserProperties, null);
			// This entry is read by its literal key name, not through a PdfName constant.
			_suspects = pdh.GetBool("Suspects", null);
		}

		/// <summary>
		/// Clears every flag back to the unspecified state, the same as reading a dictionary that
		/// has no entries.
		/// </summary>
		internal void Reset()
		{
			_marked = null;
			_userProperties = null;
			_suspects = null;
		}

		#endregion

		#region object model


		/// <summary>
		/// Gets or sets the value of the <c>Marked</c> entry.
		/// </summary>
		/// <value>The value of the <c>Marked</c> entry.</value>
		/// <remarks>
		/// <para>Default <c>false</c>.</para>
		/// </remarks>
		public bool? Marked { get => _marked; set => _marked = value; }

		/// <summary>
		/// Gets or sets the value of the <c>UserProperties</c> entry.
		/// </summary>
		/// <value>The value of the <c>UserProperties</c> entry.</value>
		/// <remarks>
		/// <para>Default <c>false</c></para>.
		/// </remarks>
		public bool? UserProperties { get => _userProperties; set => _userProperties = value; }

		/// <summary>
		/// Gets or sets the value of the <c>Suspects</c> entry.
		/// </summary>
		/// <value>The value of the <c>Suspects</c> entry.</value>
		/// <remarks>
		/// <para>Default <c>false</c>.</para>
		/// </remarks>
		public bool? Suspects { get => _suspects; set => _suspects = value; }

		#endregion
	}
}
