using System;

namespace C1.Framework
{
	/// <summary>
	/// Represents text element.
	/// </summary>
	/// <remarks>A <see cref="TextElement"/> represents a single-style, single-line text element - can be part of larger element like <see cref="Cell"/>.</remarks>
	public class TextElement : ContentElement
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TextElement"/>.
		/// </summary>
		/// <param name="style">The style to use for rendering the text element.</param>
		/// <param name="text">The text of the element.</param>
		public TextElement(Style style, string text)
		{
			Style = style;
			Text = text;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextElement"/>.
		/// </summary>
		/// <param name="style">The style to use for rendering the text element.</param>
		public TextElement(Style style): this(style, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextElement"/>.
		/// </summary>
		/// <param name="text">The text of the element.</param>
		public TextElement(string text) : this(null, text)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextElement"/>.
		/// </summary>
		public TextElement() : this(null, null) { }

		#endregion Constructor

		#region Public Properties

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		public string Text
		{
			get { return _text; }
			set
			{
				// Null is stored as an empty string, so ForceLineBreak can call EndsWith without a
				// null check.
				if (value == null)
				{
					value = string.Empty;
				}
				if (_text != value)
				{
					_text = value;
					// An auto-sized element must be remeasured; otherwise only a repaint is
					// needed, and only when visible.
					if (AutoSize)
					{
						SetDirty();
					}
					else if (IsVisible)
					{
						Invalidate();
					}
				}
			}
		}

		#endregion Public Properties

		/// <summary>
		/// Overriden. Gets the value of the element.
		/// </summary>
		/// <returns>The value of the element.</returns>
		public override object GetValue()
		{
			return _text;
		}

		public override LineBreak ForceLineBreak
		{
			get
			{
				// Text ending in a newline forces a line break after this element.
				if (_text.EndsWith("\n"))
				{
					return LineBreak.After;
				}

				return LineBreak.None;
		}
		}

		private string _text = String.Empty;
	}
}
