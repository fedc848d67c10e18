using System;
using System.Windows.Forms;
using System.Drawing;

namespace C1.Framework
{
	/// <summary>
	/// Shows the progress of an operation visually.
	/// </summary>
	/// <remarks>
	/// The <see cref="Value"/> property should be set periodically to keep the user informed of the progress.
	/// </remarks>
	/// 
	/// <include file='Doc/Overviews.xml' path='Overview/Clone/*'/>
	public class ProgressBarElement : Element
	{
		int _value;
		int _min;
		int _max;
		Style _progressStyle;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProgressBarElement"/> class.
		/// </summary>
		/// <param name="style">The style used to paint this element's background.</param>
		public ProgressBarElement(Style style)
			: base(style)
		{
			// Defaults are a 0..100 range and a 100x18 bar.
			_value = _min = 0;
			_max = 100;
			SetSize(100, 18);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ProgressBarElement"/> class.
		/// </summary>
		public ProgressBarElement()
			: this(null)
		{
		}

		/// <summary>
		/// Gets or sets the lower bound of the range that defines the progress.
		/// </summary>
		public int Minimum
		{
			get
			{
				return _min;
			}
			set
			{
				// Minimum is clamped to be no greater than Maximum, so Minimum > Maximum can never
				// happen.
				value = Math.Min(value, _max);
				if (value != _min)
				{
					_min = value;
					_value = Math.Max(_value, _min);
					SetDirty();
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the upper bound of the range that defines the progress.
		/// </summary>
		public int Maximum
		{
			get
			{
				return _max;
			}
			set
			{
				// Maximum is clamped to be no less than Minimum.
				value = Math.Max(value, _min);
				if (value != _max)
				{
					_max = value;
					_value = Math.Min(_value, _max);
					SetDirty();
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the current progress value.
		/// </summary>
		public int Value
		{
			get
			{
				return _value;
			}
			set
			{
				// bound value to min/max
				value = Math.Min(_max, Math.Max(value, _min));

				// apply new value
				if (value != _value)
				{
					// Changing the value marks layout dirty and repaints; an unchanged value
					// causes neither.
					_value = value;
					SetDirty();
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the <see cref="Style"/> to apply to the progress area.
		/// </summary>
		public Style ProgressStyle
		{
			get
			{
				return _progressStyle;
			}
			set
			{
				if (_progressStyle != value)
				{
					_progressStyle = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Renders the element contents into a graphics object.
		/// </summary>
		/// <param name="g">Graphics object used to render.</param>
		/// <param name="r">Bounds used to render.</param>
		public override void Render(Graphics g, Rectangle r)
		{
			// draw element background
			if (this.Style != null)
			{
				// With a style, the element's own style paints the background and the progress
				// fills the deflated inner area.
				var style = RenderStyle;
				RenderContent(RenderStyle, g, null, r);
				r = style.Deflate(r);
			}
			else
			{
				// draw progress bar background
				if (Application.RenderWithVisualStyles)
				{
					ProgressBarRenderer.DrawHorizontalBar(g, r);
				}
				else
				{
					ControlPaint.DrawButton(g, r, ButtonState.Pushed);
				}

				// Without a style the system bar is drawn and the fill is inset by 2 pixels on
				// each side.
				r.Inflate(-2, -2);
			}

			// calculate progress area
			int tam = Convert.ToInt32(r.Width * GetPercentDone());
			// In right-to-left mode the filled part is anchored on the right edge, e.g. width 100
			// and 30% gives X shifted by 70.
			if (RightToLeft)
			{
				r.X += (r.Width - tam);
			}
			r.Width = tam;

			// draw progress area
			if (r.Width > 0 && r.Height > 0)
			{
				if (ProgressStyle != null)
				{
					// The progress style's direction is synced before each paint so it matches
					// this element.
					ProgressStyle.RightToLeft = RightToLeft;
					RenderContent(ProgressStyle, g, null, r);
				}
				else if (Application.RenderWithVisualStyles)
				{
					ProgressBarRenderer.DrawHorizontalChunks(g, r);
				}
				else
				{
					g.FillRectangle(SystemBrushes.ControlDark, r);
				}
			}
		}

		// get the amount done, expressed as a float <= 1
		protected float GetPercentDone()
		{
			// An empty range (Maximum equal to Minimum) reports 0 instead of dividing by zero;
			// e.g. value 25 in 0..100 gives 0.25.
			if (_max > _min)
			{
				return ((float)(_value - _min)) / (_max - _min);
			}
			return 0;
		}
}
}
