using System;

namespace C1.Framework
{
	/// <summary>
	/// Represents an panel that displays a value using ValueConverter.
	/// </summary>
	public class ValueElement : ContentElement
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueElement"/>.
		/// </summary>
		/// <param name="style">The style to use for rendering the value element.</param>
		/// <param name="value">The value of the element.</param>
		public ValueElement(Style style, object value)
		{
			this.Style = style;
			Value = value;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueElement"/>.
		/// </summary>
		/// <param name="value">The value of the element.</param>
		public ValueElement(object value): this(null, value)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueElement"/>.
		/// </summary>
		public ValueElement() : this(null, null)
		{
		}

		#endregion Constructor

		#region Public Properties

		/// <summary>
		/// Gets or sets the value of the element.
		/// </summary>
		public object Value
		{
			get { return _value; }
			set
			{
				// Compared by reference, so an equal but separate boxed value still counts as a
				// change.
				if (_value != value)
				{
					_value = value;
					// Auto-sized elements are remeasured; others are repainted even when not
					// visible, unlike TextElement.
					if (AutoSize)
					{
						SetDirty();
					}
					else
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
		/// <returns>The value assigned via <see cref="Value"/> property.</returns>
		public override object GetValue()
		{
			return Value;
		}

		#region Members

		[CLSCompliant(false)]protected object _value;

		#endregion Members
	}
}
