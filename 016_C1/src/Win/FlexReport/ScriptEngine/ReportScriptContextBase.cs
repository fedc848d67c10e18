namespace C1.Win.FlexReport.ScriptEngine
{
	/// <summary>
	/// The context that a report's script values are evaluated in.
	/// </summary>
	public class ReportScriptContextBase
	{
		internal ReportScriptContextBase(C1FlexReport report)
		{
			Report = report;
		}

		public C1FlexReport Report { get; private set; }
	}
}
