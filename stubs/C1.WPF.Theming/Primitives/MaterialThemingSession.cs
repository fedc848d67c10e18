// Stand-in for C1.WPF.Theming's MaterialThemingSession: the merge session of a Material theme.
namespace C1.WPF.Theming.Primitives
{
	public class MaterialThemingSession : MergeSession
	{
		public MaterialThemingSession(string themeName)
			: base(themeName)
		{
		}
	}
}
