/*
 * Unicode general category codes stored as bytes, from Lu = 0 through Cn = 29.
 */
namespace GrapeCity.Documents.Text
{
	internal enum GeneralCategory : byte
	{
		Lu,
		Ll,
		Lt,
		Lm,
		Lo,
		Mn,
		Mc,
		Me,
		Nd,
		Nl,
		No,
		Pc,
		Pd,
		Ps,
		Pe,
		Pi,
		Pf,
		Po,
		Sm,
		Sc,
		Sk,
		So,
		Zs,
		Zl,
		Zp,
		Cc,
		Cf,
		Cs,
		Co,
		Cn
	}
}
