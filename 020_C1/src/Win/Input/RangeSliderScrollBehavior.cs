namespace C1.Win.Input
{
    /// <summary>
    /// None is zero, so the wheel does nothing until a mode is set. Range* members act on the bar
    /// and Thumb* members on one thumb.
    /// </summary>
    public enum RangeSliderScrollBehavior
    {
        /// <summary>
        /// Mouse wheel has no effect
        /// </summary>
        None,
        /// <summary>
        /// Mouse wheel scrolls by the LargeChange amount for the RangeBar
        /// </summary>
        RangeStep,
        /// <summary>
        /// Mouse wheel scrolls directly to the beginning or end of the control
        /// </summary>
        RangeDirect,
        /// <summary>
        /// Mouse wheel scrolls by the LargeChange amount for the nearest thumb
        /// </summary>
        ThumbStep,
        /// <summary>
        /// Mouse wheel scrolls directly to the beginning or end of the range
        /// for the nearest thumb
        /// </summary>
        ThumbDirect
    }
}
