using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace C1.Framework
{
	/// <summary>
	/// Describes thickness of a theme element.
	/// </summary>
	[TypeConverterAttribute(typeof(ThicknessConverter))]
	public struct Thickness
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="Thickness"/>.
		/// </summary>
		/// <param name="left">The <see cref="Thickness"/> for the left side.</param>
		/// <param name="top">The <see cref="Thickness"/> for the upper side.</param>
		/// <param name="right">The <see cref="Thickness"/> for the right side.</param>
		/// <param name="bottom">The <see cref="Thickness"/> for the lower side.</param>
		public Thickness(int left, int top, int right, int bottom)
		{
			_left = left;
			_top = top;
			_right = right;
			_bottom = bottom;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Thickness"/> structure.
		/// </summary>
		/// <param name="leftRight">The <see cref="Thickness"/> for the left and right sides.</param>
		/// <param name="topBottom">The <see cref="Thickness"/> for the upper and lower sides.</param>
		public Thickness(int leftRight, int topBottom) : this(leftRight, topBottom, leftRight, topBottom)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Thickness"/> structure using the same <see cref="Thickness"/> for all sizes.
		/// </summary>
		/// <param name="width">The <see cref="Thickness"/> for all sides: left, right, upper and lower.</param>
		public Thickness(int width) : this(width, width, width, width)
		{
		}

		#endregion Constructor

		#region Public Members

		public static Thickness Empty
		{
			get { return _empty; }
		}

		/// <summary>
		/// Gets or sets a value that indicates the Thickness for the left side of <see cref="Thickness"/>.
		/// </summary>
		/// <value>A value that specifies a Thickness measurement, in pixels, for the left side of a Thickness.</value>
		[DefaultValue(0)]
		public int Left
		{
			get { return _left; }
			set { _left = value; }
		}

		/// <summary>
		/// Gets or sets a value that indicates the Thickness for the upper side of <see cref="Thickness"/>.
		/// </summary>
		/// <value>A value that specifies a Thickness measurement, in pixels, for the upper side of a Thickness.</value>
		[DefaultValue(0)]
		public int Top
		{
			get { return _top; }
			set { _top = value; }
		}

		/// <summary>
		/// Gets or sets a value that indicates the Thickness for the right side of <see cref="Thickness"/>.
		/// </summary>
		/// <value>A value that specifies a Thickness measurement, in pixels, for the right side of a Thickness.</value>
		[DefaultValue(0)]
		public int Right
		{
			get { return _right; }
			set { _right = value; }
		}

		/// <summary>
		/// Gets or sets a value that indicates the Thickness for the lower side of <see cref="Thickness"/>.
		/// </summary>
		/// <value>A value that specifies a Thickness measurement, in pixels, for the lower side of a Thickness.</value>
		[DefaultValue(0)]
		public int Bottom
		{
			get { return _bottom; }
			set { _bottom = value; }
		}

		/// <summary>
		/// Specifies whether this thickness is empty.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			// Negative sides count as zero here, so a thickness with only negative values is
			// empty.
			get { return _left <= 0 && _right <= 0 && _top <= 0 && _bottom <= 0; }
		}

		/// <summary>
		/// The height of the thickness: the sum of top and bottom.
		/// </summary>
		[Browsable(false)]
		public int Height
		{
			get { return _top + _bottom; }
		}

		/// <summary>
		/// The width of the thickness: the sum of left and right.
		/// </summary>
		[Browsable(false)]
		public int Width
		{
			get { return _left + _right; }
		}

		/// <summary>
		/// Returns a new thickness enlarged by the given amounts on each side.
		/// </summary>
		/// <param name="width">The amount added to the left and right sides.</param>
		/// <param name="height">The amount added to the upper and lower sides.</param>
		/// <returns>The enlarged <see cref="Thickness"/>.</returns>
		public Thickness Inflate(int width, int height)
		{
			// Negative amounts shrink the sides; the result may contain negative values.
			return new Thickness(_left + width, _top + height, _right + width, _bottom + height);
		}

		/// <summary>
		/// Returns a new thickness enlarged by the same amount on all sides.
		/// </summary>
		/// <param name="size">The amount added to every side.</param>
		/// <returns>The enlarged <see cref="Thickness"/>.</returns>
		public Thickness Inflate(int size)
		{
			return Inflate(size, size);
		}

		/// <summary>
		/// Enlarges a rectangle by this thickness.
		/// </summary>
		/// <param name="r">The rectangle to enlarge.</param>
		/// <returns>The enlarged rectangle.</returns>
		public Rectangle Inflate(Rectangle r)
		{
			r.X -= _left;
			r.Y -= _top;
			r.Width += _left + _right;
			r.Height += _top + _bottom;
			return r;
		}

		/// <summary>
		/// Enlarges a rectangle by this thickness in right-to-left layout.
		/// </summary>
		/// <param name="r">The rectangle to enlarge.</param>
		/// <returns>The enlarged rectangle.</returns>
		public Rectangle InflateRtl(Rectangle r)
		{
			// In right-to-left layout the right side is applied to the X offset, mirroring the
			// left-to-right form.
			r.X -= _right;
			r.Y -= _top;
			r.Width += _left + _right;
			r.Height += _top + _bottom;
			return r;
		}

		/// <summary>
		/// Shrinks a rectangle by this thickness.
		/// </summary>
		/// <param name="r">The rectangle to shrink.</param>
		/// <returns>The shrunk rectangle.</returns>
		public Rectangle Deflate(Rectangle r)
		{
			// Widths can become negative when the thickness exceeds the rectangle; no clamping is
			// done.
			r.X += _left;
			r.Y += _top;
			r.Width -= _left + _right;
			r.Height -= _top + _bottom;
			return r;
		}

		/// <summary>
		/// Shrinks a rectangle by this thickness in right-to-left layout.
		/// </summary>
		/// <param name="r">The rectangle to shrink.</param>
		/// <returns>The shrunk rectangle.</returns>
		public Rectangle DeflateRtl(Rectangle r)
		{
			// Mirror of Deflate for right-to-left layout: the right side moves the origin.
			r.X += _right;
			r.Y += _top;
			r.Width -= _left + _right;
			r.Height -= _top + _bottom;
			return r;
		}

		/// <summary>
		/// Returns a new thickness with the left and right sides exchanged.
		/// </summary>
		/// <returns>The mirrored <see cref="Thickness"/>.</returns>
		public Thickness SwapLeftRight()
		{
			return new Thickness(_right, _top, _left, _bottom);
		}

		/// <summary>
		/// Implicitly converts an integer to a <see cref="Thickness"/> with the same value on all sides.
		/// </summary>
		/// <param name="width">The value for all sides.</param>
		/// <returns>A <see cref="Thickness"/>.</returns>
		public static implicit operator Thickness(int width)
		{
			return new Thickness(width);
		}

		/// <summary>
		/// Implicitly converts a <see cref="Thickness"/> to a <see cref="System.Windows.Forms.Padding"/>.
		/// </summary>
		/// <param name="thickness">A <see cref="Thickness"/> to convert to <see cref="System.Windows.Forms.Padding"/>.</param>
		/// <returns>A <see cref="System.Windows.Forms.Padding"/>.</returns>
		public static implicit operator System.Windows.Forms.Padding(Thickness thickness)
		{
			return new Padding(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
		}

		/// <summary>
		/// Implicitly converts a <see cref="System.Windows.Forms.Padding"/> to a <see cref="Thickness"/>.
		/// </summary>
		/// <param name="padding">A <see cref="System.Windows.Forms.Padding"/> to convert to <see cref="Thickness"/>.</param>
		/// <returns>A <see cref="Thickness"/>.</returns>
		public static implicit operator Thickness(Padding padding)
		{
			return new Thickness(padding.Left, padding.Top, padding.Right, padding.Bottom);

		}

		/// <summary>
		/// Returns a hash value.
		/// </summary>
		public override int GetHashCode()
		{
			// Each side is rotated by a different amount before XOR so that permutations of the
			// same values rarely collide.
			return _left ^ (_top << 13 | _top >> 19) ^ (_right << 26 | _right >> 6) ^ (_bottom << 7 | _bottom >> 25);
		}

		/// <summary>
		/// Compares a <see cref="Thickness"/> with another object.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns>
		/// <see langword="true"/> if equals obj; otherwise <see langword="false"/>.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj is Thickness)
			{
				Thickness t = (Thickness) obj;
				return t.Left == _left && t.Top == _top && t.Right == _right && t.Bottom == _bottom;
			}
			return false;
		}

		/// <summary>
		/// Returns true if both thicknesses are equal.
		/// </summary>
		/// <param name="t1">First Thickness.</param>
		/// <param name="t2">Second Thickness.</param>
		/// <returns>True, if the thicknesses are equal.</returns>
		public static bool operator ==(Thickness t1, Thickness t2)
		{
			return t1.Equals(t2);
		}

		/// <summary>
		/// Returns true if both thicknesses are different.
		/// </summary>
		/// <param name="t1">First Thickness.</param>
		/// <param name="t2">Second Thickness.</param>
		/// <returns>True, if the thicknesses are not equal.</returns>
		public static bool operator !=(Thickness t1, Thickness t2)
		{
			return !t1.Equals(t2);
		}

		/// <summary>
		/// Creates a string representation of this object based on the invariant culture.
		/// </summary>
		/// <returns>A string representation of this object.</returns>
		public override string ToString()
		{
			System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;

			// The invariant list separator is a comma, so output looks like "1, 2, 3, 4".
			string separator = ci.TextInfo.ListSeparator + " ";

			string[] s;

			// The shortest form that round-trips is chosen: one value when all sides match, two
			// when left equals right and top equals bottom, e.g. (3,5,3,5) gives "3, 5".
			if (_left == _right && _left == _top && _left == _bottom)
			{
				s = new string[1] { _left.ToString(ci) };
			}
			else if (_left == _right && _top == _bottom)
			{
				s = new string[2] { _left.ToString(ci),
										_top.ToString(ci) };
			}
			else
			{
				s = new string[4] { _left.ToString(ci),
										_top.ToString(ci),
										_right.ToString(ci),
										_bottom.ToString(ci) };
			}

			return String.Join(separator, s);
		}

		#endregion Public Members

		#region Members

		private Int32 _left;
		private Int32 _top;
		private Int32 _right;
		private Int32 _bottom;
		/// <summary>
		/// Never assigned, so Empty is always all zeros.
		/// </summary>
		private static Thickness _empty;

		#endregion Members
	}
}
