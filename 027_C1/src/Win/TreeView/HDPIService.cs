using System.Drawing;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Scales sizes given for 96 dpi to the dpi of the screen.
	/// </summary>
	internal static class HDPIService
	{
		private static float _scale;

		public static int Scale(int value)
		{
			if (_scale == 0)
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					_scale = g.DpiX / 96f;
				}
			}
			return (int)(value * _scale + 0.5f);
		}
	}
}
