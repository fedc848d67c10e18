namespace C1.Util.Licensing
{
#if !NETFX
	[System.ComponentModel.Browsable(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
#endif
	internal static class AssemblyNames
	{
		public const string Title = "C1.Win.InputPanel";
		public const string Desc = "InputPanel for .NET";
	}

    internal static class VersionConst
	{

		#region Internal
		private const string _build = ".20203.468";
		private const string _majorMinor = "5.0";
		#endregion

		#region Exposed

		internal const string VerString = _majorMinor + _build;

		#endregion

		#region Shared

		internal const string VersionStr = _majorMinor + _build;

		#endregion
	}
}
