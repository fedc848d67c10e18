/*
 * Pairs a float Min and Max; Empty yields both zero, and nothing checks Min against Max.
 */
namespace C1.Win.RulesManager.Model
{
	internal struct BoundaryValue
	{
		public BoundaryValue(float min, float max)
		{
			Min = min;
			Max = max;
		}

		public float Min { get; set; }

		public float Max { get; set; }

		public static BoundaryValue Empty
		{
			get
			{
				return new BoundaryValue(0, 0);
			}
		}
	}
}
