/*
 * Defines a range slider view with two thumbs: a range from MinValue to MaxValue holding a lower
 * and an upper value, small and large steps, orientation and direction, and thumb outlines. Its
 * methods act on a given thumb or move between thumbs.
 */
using System;
using C1.Win.Input.GrapeCity.Framework.Input;

namespace C1.Win.Input.View
{
	internal interface IRangeSliderView : IInputView, IDisposable
	{
		// Properties
		IThumbElement ActiveThumb { get; }

		double MaxValue { get; set; }
		double MinValue { get; set; }
		double LowerValue { get; set; }
		double UpperValue { get; set; }

		double SmallChange { get; set; }
		double LargeChange { get; set; }

		System.Windows.Forms.Orientation Orientation { get; set; }
		bool IsDirectionReversed { get; set; }

		RangeSliderScrollBehavior ScrollBehavior { get; set; }

		System.Drawing.Drawing2D.GraphicsPath LowerThumbPath { get; set; }
		System.Drawing.Drawing2D.GraphicsPath UpperThumbPath { get; set; }

		// Events
		event EventHandler<BeforeTooltipShowEventArgs> BeforeTooltipShow;
		/// <summary>
		/// Lets code outside the view fire BeforeTooltipShow, so handlers run before a tooltip
		/// appears.
		/// </summary>
		void RaiseBeforeTooltipShow(BeforeTooltipShowEventArgs e);

		// Methods
		void UpdateThumbValue(IThumbElement thumb);
		void NextThumb(bool isAscending);
		void DecreaseValue(double value, IThumbElement thumb);
		void IncreaseValue(double value, IThumbElement thumb);
	}
}
