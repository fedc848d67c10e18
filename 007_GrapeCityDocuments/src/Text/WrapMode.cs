/*
 * Line-wrapping choices; WordWrap, with value 0, is what an uninitialized field of this type
 * holds.
 */
namespace GrapeCity.Documents.Text
{
	enum WrapMode
	{
		WordWrap,
		CharWrap,
		NoWrap,
	}
}
