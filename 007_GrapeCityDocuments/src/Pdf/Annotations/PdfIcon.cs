using System;
using System.Drawing;
using System.Globalization;
using C1.Win.Document.Util;
using GrapeCity.Documents.Drawing;
using FigureEnd = GrapeCity.Documents.Drawing.FigureEnd;

namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// The standard icons of text, file attachment and sound annotations that have no appearance
	/// stream. Each is an outline in a 20 × 20 box (y down), filled with the annotation colour and
	/// stroked in the outline colour.
	/// </summary>
	internal class PdfIcon
	{
		/// <summary>
		/// Tokens are separated by single spaces. A command letter sticks to its first x, and each
		/// point is two tokens. "Z" closes the figure.
		/// </summary>
		public static readonly PdfIcon Comment = new PdfIcon("M2 2 L18 2 L18 13 L9 13 L5 17 L5 13 L2 13 Z");
		public static readonly PdfIcon Help = new PdfIcon("M10 2 C15 2 18 5 18 10 C18 15 15 18 10 18 C5 18 2 15 2 10 C2 5 5 2 10 2 Z M7 8 C7 5 13 5 13 8 C13 10 10 10 10 12 M10 14 L10 15");
		public static readonly PdfIcon InsertText = new PdfIcon("M10 3 L18 17 L2 17 Z");
		public static readonly PdfIcon Key = new PdfIcon("M3 7 C3 4 8 4 8 7 C8 10 3 10 3 7 Z M8 7 L17 7 L17 10 M14 7 L14 10");
		public static readonly PdfIcon NewParagraph = new PdfIcon("M10 2 L16 10 L4 10 Z M5 18 L5 12 L9 18 L9 12 M12 18 L12 12 L15 12 C17 12 17 15 15 15 L12 15");
		public static readonly PdfIcon TextNote = new PdfIcon("M3 2 L17 2 L17 14 L13 18 L3 18 Z M13 18 L13 14 L17 14 M6 6 L14 6 M6 9 L14 9 M6 12 L11 12");
		public static readonly PdfIcon Paragraph = new PdfIcon("M9 3 C4 3 4 10 9 10 L9 18 M9 3 L16 3 M13 3 L13 18");
		public static readonly PdfIcon Graph = new PdfIcon("M3 3 L3 17 L17 17 M5 15 L5 10 L8 10 L8 15 M10 15 L10 6 L13 6 L13 15");
		public static readonly PdfIcon Tag = new PdfIcon("M3 3 L10 3 L18 11 L11 18 L3 10 Z M6 6 L7 6 L7 7 L6 7 Z");
		public static readonly PdfIcon PushPin = new PdfIcon("M7 2 L13 2 L12 8 L15 11 L5 11 L8 8 Z M10 11 L10 18");
		public static readonly PdfIcon Paperclip = new PdfIcon("M12 5 L12 14 C12 17 7 17 7 14 L7 4 C7 1 11 1 11 4 L11 13 C11 15 9 15 9 13 L9 6");
		public static readonly PdfIcon Ear = new PdfIcon("M6 8 C6 2 15 2 15 8 C15 12 11 12 11 16 C11 19 7 19 7 16 M9 8 C9 6 12 6 12 8");
		public static readonly PdfIcon Microphone = new PdfIcon("M8 3 C8 1 12 1 12 3 L12 10 C12 12 8 12 8 10 Z M5 9 C5 15 15 15 15 9 M10 14 L10 18 M7 18 L13 18");
		public static readonly PdfIcon Speaker = new PdfIcon("M3 7 L7 7 L12 3 L12 17 L7 13 L3 13 Z M14 7 C16 9 16 11 14 13");

		private readonly string _path;

		private PdfIcon(string path)
		{
			_path = path;
		}

		/// <summary>
		/// Every path coordinate is given in this 20 × 20 box.
		/// </summary>
		public float Width => 20;

		public float Height => 20;

		/// <summary>
		/// Draws the icon scaled into rect: the closed shapes filled with fillColor at the opacity,
		/// every line stroked with strokeColor.
		/// </summary>
		public void Draw(C1Graphics graphics, RectangleF rect, Color strokeColor, Color fillColor, float opacity)
		{
			// Example: a 40 × 30 rect gives sx 2 and sy 1.5.
			float sx = rect.Width / Width, sy = rect.Height / Height;
			using (var path = graphics.CreatePath())
			{
				// An empty token from a doubled space would make t[0] throw, so the path strings
				// keep single spaces.
				var tokens = _path.Split(' ');
				int i = 0;
				// Next reads one x and y pair. It strips a command letter from x only.
				PointF Next()
				{
					float x = float.Parse(tokens[i++].TrimStart('M', 'L', 'C'), CultureInfo.InvariantCulture);
					float y = float.Parse(tokens[i++], CultureInfo.InvariantCulture);
					return new PointF(rect.X + x * sx, rect.Y + y * sy);
				}
				// "C" takes three points (control, control, end). "L" and any token without a
				// letter take one.
				while (i < tokens.Length)
				{
					var t = tokens[i];
					if (t == "Z")
					{
						path.EndFigure(FigureEnd.Closed);
						i++;
					}
					else if (t[0] == 'M')
					{
						// A new "M" ends the previous figure open.
						if (path.FigureStarted)
							path.EndFigure(FigureEnd.Open);
						path.BeginFigure(Next());
					}
					else if (t[0] == 'C')
						path.AddBezier(Next(), Next(), Next());
					else
						path.AddLine(Next());
				}
				// A trailing figure with no "Z" is ended open.
				if (path.FigureStarted)
					path.EndFigure(FigureEnd.Open);
				// Fill alpha is scaled by the opacity clamped to 0..1. Example: A 255 at opacity
				// 0.5 gives 127.
				if (fillColor.A > 0)
					graphics.FillPath(path, Color.FromArgb((int)(fillColor.A * Math.Max(0, Math.Min(1, opacity))), fillColor));
				// Pen width follows the horizontal scale but stays at least 0.5. A 40-wide rect
				// gives 2.
				graphics.DrawPath(path, strokeColor, Math.Max(sx, 0.5f));
			}
		}
	}
}
