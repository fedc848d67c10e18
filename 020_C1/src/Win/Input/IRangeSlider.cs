/*
 * Range slider contract holding a lower and an upper value between Minimum and Maximum, stepped by
 * small and large changes. It also sets orientation, reversed direction, wheel behaviour, thumb
 * shapes as paths, styles and the captured element, with change events for each value.
 */
using C1.Framework;
using C1.Win.Input.Styles;
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input
{
    internal interface IRangeSlider
    {
        event EventHandler LowerValueChanged;
        event EventHandler UpperValueChanged;
        event EventHandler ValueChanged;
        event EventHandler OrientationChanged;
        event EventHandler DirectionChanged;

        double LowerValue { get; set; }
        double UpperValue { get; set; }
        double Minimum { get; set; }
        double Maximum { get; set; }
        double SmallChange { get; set; }
        double LargeChange { get; set; }
        Orientation Orientation { get; set; }
        bool IsDirectionReversed { get; set; }
        RangeSliderScrollBehavior ScrollBehavior { get; set; }
        GraphicsPath LowerThumbPath { get; set; }
        GraphicsPath UpperThumbPath { get; set; }
        RangeSliderStyles Styles { get; set; }
        Element CapturedElement { get; set; }
    }
}
