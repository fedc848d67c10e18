using System.Windows.Forms;
using C1.Util.DX.Direct2D;

namespace C1.Win.FlexReport.FlexDesigner
{
	/// <summary>
	/// A double-buffered control that paints through a device context.
	/// </summary>
	public abstract class DxControlBase : Control
	{
		protected DxControlBase()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (var dc = new DeviceContext(e.Graphics))
				Render(dc);
		}

		/// <summary>Draws the control's content.</summary>
		protected abstract void Render(DeviceContext dc);
	}
}
