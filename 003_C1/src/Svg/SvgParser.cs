using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace C1.Svg
{
	/// <summary>
	/// Reads SVG path data ("M10 10 L20 20 Z" and the other commands, absolute or relative) into segments.
	/// </summary>
	public static class SvgParser
	{
		/// <summary>
		/// Parses path data into segments with absolute points.
		/// </summary>
		/// <exception cref="FormatException">The data holds an unknown command or a bad number.</exception>
		public static List<SvgPathSegment> Parse(string data)
		{
			var segments = new List<SvgPathSegment>();
			var reader = new Reader(data);
			PointF current = PointF.Empty, figureStart = PointF.Empty, lastControl = PointF.Empty;
			char command = '\0', previous = '\0';
			while (reader.SkipSeparators())
			{
				char c = reader.Peek();
				if (char.IsLetter(c))
				{
					command = c;
					reader.Next();
				}
				else if (command == '\0')
					throw new FormatException("Path data must start with a command.");
				else if (command == 'M' || command == 'm')
					command = command == 'M' ? 'L' : 'l'; // numbers after a move are lines

				bool rel = char.IsLower(command);
				// Relative commands add the current point, and absolute ones add nothing.
				PointF origin = rel ? current : PointF.Empty;
				switch (char.ToUpperInvariant(command))
				{
					case 'M':
						current = reader.Point(origin);
						figureStart = current;
						segments.Add(new SvgMoveToSegment(current));
						break;
					case 'L':
						// Arguments are evaluated left to right, so the segment gets the old
						// current point as its start before the assignment moves it.
						segments.Add(new SvgLineSegment(current, current = reader.Point(origin)));
						break;
					case 'H':
						segments.Add(new SvgLineSegment(current, current = new PointF(reader.Number() + origin.X, current.Y)));
						break;
					case 'V':
						segments.Add(new SvgLineSegment(current, current = new PointF(current.X, reader.Number() + origin.Y)));
						break;
					case 'C':
					{
						PointF c1 = reader.Point(origin), c2 = reader.Point(origin), end = reader.Point(origin);
						segments.Add(new SvgCubicCurveSegment(current, c1, c2, end));
						lastControl = c2;
						current = end;
						break;
					}
					case 'S':
					{
						// The reflected control point is used only right after C or S. Otherwise
						// the first control point is the current point. lastControl is stored
						// absolute, so this also holds for relative commands.
						PointF c1 = "CcSs".IndexOf(previous) >= 0 ? Reflect(lastControl, current) : current;
						PointF c2 = reader.Point(origin), end = reader.Point(origin);
						segments.Add(new SvgCubicCurveSegment(current, c1, c2, end));
						lastControl = c2;
						current = end;
						break;
					}
					case 'Q':
					{
						PointF q = reader.Point(origin), end = reader.Point(origin);
						segments.Add(Quadratic(current, q, end));
						lastControl = q;
						current = end;
						break;
					}
					case 'T':
					{
						PointF q = "QqTt".IndexOf(previous) >= 0 ? Reflect(lastControl, current) : current;
						PointF end = reader.Point(origin);
						segments.Add(Quadratic(current, q, end));
						lastControl = q;
						current = end;
						break;
					}
					case 'A':
					{
						float rx = reader.Number(), ry = reader.Number(), angle = reader.Number();
						// Any nonzero flag value counts as set.
						var size = reader.Number() != 0 ? SvgArcSize.Large : SvgArcSize.Small;
						var sweep = reader.Number() != 0 ? SvgArcSweep.Positive : SvgArcSweep.Negative;
						PointF end = reader.Point(origin);
						segments.Add(new SvgArcSegment(current, rx, ry, angle, size, sweep, end));
						current = end;
						break;
					}
					case 'Z':
						// Z puts current back at the figure's start, so a following relative
						// command counts from there.
						segments.Add(new SvgClosePathSegment { Start = current, End = figureStart });
						current = figureStart;
						break;
					default:
						throw new FormatException("Unknown path command '" + command + "'.");
				}
				// previous records the command after the implicit M-to-L change, so coordinate
				// pairs after a move count as L for S and T.
				previous = command;
			}
			return segments;
		}

		private static PointF Reflect(PointF control, PointF center)
		{
			return new PointF(2 * center.X - control.X, 2 * center.Y - control.Y);
		}

		private static SvgCubicCurveSegment Quadratic(PointF start, PointF q, PointF end)
		{
			// A quadratic curve is the cubic one with control points two thirds of the way to q.
			var c1 = new PointF(start.X + 2f / 3f * (q.X - start.X), start.Y + 2f / 3f * (q.Y - start.Y));
			// For example, start (0,0), q (3,3) and end (6,0) give controls (2,2) and (4,2).
			var c2 = new PointF(end.X + 2f / 3f * (q.X - end.X), end.Y + 2f / 3f * (q.Y - end.Y));
			return new SvgCubicCurveSegment(start, c1, c2, end);
		}

		private sealed class Reader
		{
			private readonly string _s;
			private int _pos;

			public Reader(string s)
			{
				// Null data reads as empty, so Parse returns an empty list.
				_s = s ?? string.Empty;
			}

			public char Peek()
			{
				// No bounds check here. Parse calls this only after SkipSeparators has found a
				// character.
				return _s[_pos];
			}

			public void Next()
			{
				_pos++;
			}

			/// <summary>Skips white space and commas; false at the end of the data.</summary>
			public bool SkipSeparators()
			{
				while (_pos < _s.Length && (char.IsWhiteSpace(_s[_pos]) || _s[_pos] == ','))
					_pos++;
				return _pos < _s.Length;
			}

			public float Number()
			{
				SkipSeparators();
				int start = _pos;
				// A sign is accepted only at the start and after an exponent mark, so "10-5" reads
				// as 10 then -5, and "0.5.5" reads as 0.5 then .5.
				if (_pos < _s.Length && (_s[_pos] == '-' || _s[_pos] == '+'))
					_pos++;
				bool dot = false, exp = false;
				while (_pos < _s.Length)
				{
					char c = _s[_pos];
					if (char.IsDigit(c)) { }
					else if (c == '.' && !dot && !exp) dot = true;
					else if ((c == 'e' || c == 'E') && !exp)
					{
						exp = true;
						if (_pos + 1 < _s.Length && (_s[_pos + 1] == '-' || _s[_pos + 1] == '+'))
							_pos++;
					}
					else break;
					_pos++;
				}
				// InvariantCulture keeps "." as the decimal separator whatever the thread culture.
				// With no number at the position, float.Parse throws FormatException.
				return float.Parse(_s.Substring(start, _pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
			}

			public PointF Point(PointF origin)
			{
				// x is read into a local first, so the x coordinate is always the first number
				// consumed.
				float x = Number();
				return new PointF(x + origin.X, Number() + origin.Y);
			}
		}
	}
}
