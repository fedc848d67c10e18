/*
 * Holds the stroke settings for drawing lines: color, width, caps, joins, miter limit and dashing.
 * The DashStyle and DashPattern setters keep each other consistent. SamePens compares two pens by
 * value, so equal settings in separate instances count as the same.
 */
#region usings
using System;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Common;
#endregion usings

namespace GrapeCity.Documents.Drawing
{
	internal class Pen
	{
		#region fields

		private float[] _dashPattern;
		private Color _color;
		private float _width;
		private DashStyle _dashStyle;
		private PenLineCap _lineCap;
		private PenLineJoin _lineJoin = PenLineJoin.Miter;
		private float _dashOffset;
		private float _miterLimit = 10;
		#endregion fields

		#region ctors

		public Pen(Color color)
		{
			_color = color;
			_width = 1;
		}

		public Pen(Color color, float width)
		{
			_color = color;
			_width = width;
		}

		/// <summary>
		/// The dash pattern array reference is shared with the source, so changing its elements
		/// affects both pens.
		/// </summary>
		public Pen(Pen source)
		{
			_dashPattern = source._dashPattern;
			_color = source._color;
			_width = source._width;
			_dashStyle = source._dashStyle;
			_lineCap = source._lineCap;
			_lineJoin = source._lineJoin;
			_dashOffset = source._dashOffset;
			_miterLimit = source._miterLimit;
		}

		/// <summary>
		/// Leaves the color at default(Color), whose alpha is 0, so the pen is not Visible until a
		/// color is set.
		/// </summary>
		internal Pen(float width)
		{
			_width = width;
		}
		#endregion ctors

		#region public

		public bool Visible
		{
			get { return _color.A > 0 && _width > 0; }
		}

		public Color Color
		{
			get
			{
				return _color;
			}
			set
			{
				_color = value;
			}
		}

		public float Width
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
			}
		}

		public PenLineCap LineCap
		{
			get
			{
				return _lineCap;
			}
			set
			{
				_lineCap = value;
			}
		}

		public PenLineJoin LineJoin
		{
			get
			{
				return _lineJoin;
			}
			set
			{
				_lineJoin = value;
			}
		}

		public float MiterLimit
		{
			get
			{
				return _miterLimit;
			}
			set
			{
				// Values below 1 are clamped to 1, so setting 0.5 stores 1.
				_miterLimit = Math.Max(1, value);
			}
		}

		public float DashOffset
		{
			get
			{
				return _dashOffset;
			}
			set
			{
				_dashOffset = value;
			}
		}

		public DashStyle DashStyle
		{
			get
			{
				return _dashStyle;
			}
			set
			{
				_dashStyle = value;
				// Any style other than Custom drops the custom pattern. Setting DashPattern to a
				// non-null array forces Custom, while assigning null leaves the style as it was.
				if (_dashStyle != DashStyle.Custom)
					_dashPattern = null;
			}
		}

		public float[] DashPattern
		{
			get
			{
				return _dashPattern;
			}
			set
			{
				_dashPattern = value;
				if (_dashPattern != null)
					_dashStyle = DashStyle.Custom;
			}
		}

		#endregion

		#region internal

		public static implicit operator Pen(Color color)
		{
			return new Pen(color);
		}

		internal static bool SamePens(Pen pen1, Pen pen2)
		{
			if (pen1 == pen2)
				return true;

			if (pen1 == null || pen2 == null)
				return false;

			if (pen1._color != pen2._color || pen1._width != pen2._width || pen1._dashStyle != pen2._dashStyle)
				return false;

			// compare dash patterns
			if (pen1._dashStyle == DashStyle.Custom && pen1._dashPattern != pen2._dashPattern)
			{
				// Arrays are compared element by element only when the style is Custom and the
				// references differ, so {3,1} matches a separate {3,1} array. DashOffset is not
				// part of the comparison.
				var dashPattern1 = pen1._dashPattern;
				var dashPattern2 = pen2._dashPattern;
				if (dashPattern1 == null || dashPattern2 == null || dashPattern1.Length != dashPattern2.Length)
					return false;
				for (var i = 0; i < dashPattern1.Length; i++)
				{
					if (dashPattern1[i] != dashPattern2[i])
						return false;
				}
			}
			return pen1._lineCap == pen2._lineCap && pen1._lineJoin == pen2._lineJoin && pen1._miterLimit == pen2._miterLimit;
		}
		#endregion

	}
}
