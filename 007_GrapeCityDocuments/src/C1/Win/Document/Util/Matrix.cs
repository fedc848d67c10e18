/*
 * Line-join and smoothing-mode choices for drawing; SmoothingMode uses -1 as an invalid marker.
 */
using System.ComponentModel;

namespace C1.Win.Document.Util
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum LineJoin
	{
		Miter = 0,
		Bevel = 1,
		Round = 2,
		MiterOrBevel = 3
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum SmoothingMode
	{
		Invalid = -1,
		Default = 0,
		HighSpeed = 1,
		HighQuality = 2,
		None = 3,
		AntiAlias = 4
	}
}
