namespace GrapeCity.Documents.Text
{
	internal partial class CffTable
	{
		internal enum DictOperator
		{
		}

		internal partial class CharString
		{
			internal enum CSOperator
			{
			}
		}
	}
}
