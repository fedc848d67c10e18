namespace C1.Win.FlexReport.ScriptEngine
{
	/// <summary>
	/// An owner of script values: gives them the script context and hears of their changes.
	/// </summary>
	public interface IScriptContextProvider
	{
		void OnChanged(object sender);

		ReportScriptContextBase ScriptContext { get; }
	}
}
