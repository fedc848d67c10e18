// Stand-in for UIAutomationTypes (.NET Framework's UI Automation identifiers), which Mono lacks.
// It holds the identifiers the grid's UI Automation elements compare with; Mono has no UI Automation
// client, so nothing asks for them there.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Automation
{
	/// <summary>An identifier of UI Automation (a property, pattern or control type).</summary>
	public class AutomationIdentifier
	{
		internal AutomationIdentifier(int id, string name)
		{
			Id = id;
			ProgrammaticName = name;
		}

		public int Id { get; }
		public string ProgrammaticName { get; }
	}

	/// <summary>A property of UI Automation elements.</summary>
	public sealed class AutomationProperty : AutomationIdentifier
	{
		internal AutomationProperty(int id, string name) : base(id, name) { }
	}

	/// <summary>A control pattern of UI Automation.</summary>
	public sealed class AutomationPattern : AutomationIdentifier
	{
		internal AutomationPattern(int id, string name) : base(id, name) { }
	}

	/// <summary>The invoke pattern's identifier (the id Windows gives it).</summary>
	public static class InvokePatternIdentifiers
	{
		public static readonly AutomationPattern Pattern = new AutomationPattern(10000, "InvokePatternIdentifiers.Pattern");
	}

	/// <summary>The properties of UI Automation elements (the ids Windows gives them).</summary>
	public static class AutomationElementIdentifiers
	{
		public static readonly AutomationProperty ControlTypeProperty = new AutomationProperty(30003, "AutomationElementIdentifiers.ControlTypeProperty");
		public static readonly AutomationProperty NameProperty = new AutomationProperty(30005, "AutomationElementIdentifiers.NameProperty");
		public static readonly AutomationProperty IsEnabledProperty = new AutomationProperty(30010, "AutomationElementIdentifiers.IsEnabledProperty");
	}

	/// <summary>The control types of UI Automation elements (the ids Windows gives them).</summary>
	public class ControlType : AutomationIdentifier
	{
		private ControlType(int id, string name) : base(id, name) { }

		public static readonly ControlType DataGrid = new ControlType(50028, "ControlType.DataGrid");
		public static readonly ControlType DataItem = new ControlType(50029, "ControlType.DataItem");
		public static readonly ControlType HeaderItem = new ControlType(50035, "ControlType.HeaderItem");
		public static readonly ControlType Custom = new ControlType(50025, "ControlType.Custom");
	}
}
