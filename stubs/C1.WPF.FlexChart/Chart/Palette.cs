// Stand-in for C1.Chart's Palette.
namespace C1.Chart
{
	public enum Palette
	{
		Standard, Cocoa, Coral, Dark, HighContrast, Light, Midnight, Modern, Organic, Slate, Zen, Cyborg, Superhero, Flatly, Darkly, Cerulean, Custom
	}
}
