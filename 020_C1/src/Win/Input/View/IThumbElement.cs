/*
 * Defines one slider thumb: an integer Position, a double Value, an outline path, and whether it
 * is the upper thumb.
 */
using System;
using Rectangle = System.Drawing.Rectangle;
using GraphicsPath = System.Drawing.Drawing2D.GraphicsPath;
using Size = System.Drawing.Size;

namespace C1.Win.Input.View
{
	internal interface IThumbElement : IInputView, IDisposable
	{
		// Properties
		int Position { get; set; }
		double Value { get; set; }
		GraphicsPath Path { get; set; }
		bool IsUpper { get; }
	}
}
