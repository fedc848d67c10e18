// Stand-in for C1.WPF.Core's ApplyTemplateHelper.
namespace C1.WPF.Core
{
	public static class ApplyTemplateHelper
	{
	}
}
