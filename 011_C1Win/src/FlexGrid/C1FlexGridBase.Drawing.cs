using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The part of the grid that draws the system parts of cells (themed headers, cell buttons) and
	/// keeps the grid's border style and deferred updates.
	/// </summary>
	public abstract partial class C1FlexGridBase
	{
		private BorderStyleEnum _borderStyleEnum = BorderStyleEnum.Fixed3D;

		/// <summary>
		/// Gets or sets the border of the grid.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("BorderStyle", "Gets or sets the type of border around the grid.")]
		[DefaultValue(BorderStyleEnum.Fixed3D)]
		public new BorderStyleEnum BorderStyle
		{
			get { return _borderStyleEnum; }
			set
			{
				_borderStyleEnum = value;
				switch (value)
				{
					case BorderStyleEnum.None:
						base.BorderStyle = System.Windows.Forms.BorderStyle.None;
						break;
					case BorderStyleEnum.Flat:
					case BorderStyleEnum.FixedSingle:
						base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
						break;
					default:
						base.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
						break;
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Suspends painting until the returned object is disposed.
		/// </summary>
		internal IDisposable DeferUpdate()
		{
			return new UpdateDeferral(this);
		}

		private sealed class UpdateDeferral : IDisposable
		{
			private C1FlexGridBase _grid;

			internal UpdateDeferral(C1FlexGridBase grid)
			{
				_grid = grid;
				grid.BeginUpdate();
			}

			public void Dispose()
			{
				if (_grid != null)
				{
					_grid.EndUpdate();
					_grid = null;
				}
			}
		}

		/// <summary>
		/// Draws a themed header background (state 1 normal, 2 hot, 3 pressed).
		/// </summary>
		internal void DrawHeader(Graphics g, Rectangle rc, int state)
		{
			VisualStyleElement element = state == 2 ? VisualStyleElement.Header.Item.Hot
				: state == 3 ? VisualStyleElement.Header.Item.Pressed : VisualStyleElement.Header.Item.Normal;
			if (Application.RenderWithVisualStyles && VisualStyleRenderer.IsElementDefined(element))
				new VisualStyleRenderer(element).DrawBackground(g, rc);
			else
				ControlPaint.DrawButton(g, rc, state == 3 ? ButtonState.Pushed : ButtonState.Normal);
		}

		/// <summary>
		/// Draws the button of a pop-up cell editor.
		/// </summary>
		internal void DrawButton(Graphics g, Rectangle rc, ButtonState state)
		{
			ControlPaint.DrawButton(g, rc, state);
		}

		/// <summary>
		/// Draws the button of a drop-down cell editor.
		/// </summary>
		internal void DrawComboButton(Graphics g, Rectangle rc, ButtonState state)
		{
			ControlPaint.DrawComboButton(g, rc, state);
		}
	}
}
