using C1.Framework;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// A scroll bar panel whose line buttons show arrow images, so a theme can colour them
	/// (see <see cref="ScrollBarThemeLoader"/>).
	/// </summary>
	internal class ThemedScrollBarPanel : ScrollBarPanel
	{
		public ThemedScrollBarPanel()
		{
			ArrowUp = AddArrow(ScrollBarVertical.LineUpButton);
			ArrowDown = AddArrow(ScrollBarVertical.LineDownButton);
			ArrowLeft = AddArrow(ScrollBarHorizontal.LineUpButton);
			ArrowRight = AddArrow(ScrollBarHorizontal.LineDownButton);
		}

		public ImageElement ArrowUp { get; private set; }
		public ImageElement ArrowDown { get; private set; }
		public ImageElement ArrowLeft { get; private set; }
		public ImageElement ArrowRight { get; private set; }

		private static ImageElement AddArrow(ButtonElement button)
		{
			var arrow = new ImageElement();
			button.Children.Add(arrow);
			return arrow;
		}
	}
}
