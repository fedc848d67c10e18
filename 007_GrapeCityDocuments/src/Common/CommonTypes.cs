namespace GrapeCity.Documents.Common
{
#if REPEATED_IOWNEDOBJECT // repeats IOwnedObject, which is built from its fuller copy
	interface IOwnedObject
	{
		object Owner { get; set; }
	}
#endif

	/// <summary>
	/// Compares through in parameters, so large structs are passed by reference and not copied.
	/// </summary>
	interface IStructComparer<T> where T : struct
	{
		int Compare(in T x, in T y);
	}

	enum OutputRangeType
	{
		All = 0,
		PageList = 1,
		PageRange = 2
	}

	/// <summary>
	/// ref lets the action change the item in place.
	/// </summary>
	delegate void StructAction<T>(ref T item) where T : struct;

	delegate int StructComparison<T>(in T x, in T y) where T : struct;

	delegate void StructConverter<TInput, TOutput>(in TInput input, out TOutput output) where TInput : struct where TOutput : struct;

	delegate bool StructPredicate<T>(in T item) where T : struct;

	enum UnitTypeEnum
	{
		Document = 0,
		Inch = 1,
		Mm = 2,
		Pica = 3,
		Point = 4,
		Twip = 5,
		InHs = 6,
		Display = 7,
		Cm = 8,
		Dip = 9
	}
}
