/*
 * Byte-sized codes, each pairing a VDMX table version with a character-set choice.
 */
namespace GrapeCity.Documents.Text
{
	enum VdmxCharSet : byte
	{
		NoSubsetV0,
		NoSubsetV1,
		AnsiV0,
		AnsiV1,
	}
}
