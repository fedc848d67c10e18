/*
 * Defines an enumerator whose Current item is a whole char array.
 */
namespace C1.Win.Input.GrapeCity.Text
{
	internal interface IConvertedCharSetEnumerator
	{
		void Reset();
		char[] Current
		{
			get;
		}
		bool MoveNext();
	}
}
