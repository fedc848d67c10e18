// Stand-in for C1.WPF.Ribbon's C1ToggleButtonTool: a tool strip toggle button with a label.
using System.Windows.Controls.Primitives;

namespace C1.WPF.Ribbon
{
	public class C1ToggleButtonTool : ToggleButton
	{
		/// <summary>Gets or sets the label shown.</summary>
		public string Label
		{
			get { return Content as string; }
			set { Content = value; }
		}
	}
}
