using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SkiaSharp;

namespace C1.Win.Document.Util
{
	/// <summary>
	/// Lays out runs of text in lines, within MaxWidth and MaxHeight when they are set: wrapped at
	/// spaces with WordWrap, aligned by TextAlign (across) and LinesAlign (down), and with
	/// AutoFontSize scaled so that the text fits.
	/// </summary>
	internal class C1TextLayout
	{
		private readonly List<(string Text, C1TextFormat2 Format)> _runs = new List<(string, C1TextFormat2)>();
		private readonly List<(string Text, C1TextFormat2 Format, float Width)> _lines = new List<(string, C1TextFormat2, float)>();
		private float _scale = 1;
		private float _lineHeight;

		public bool WordWrap { get; set; }

		public float? MaxWidth { get; set; }

		public float? MaxHeight { get; set; }

		public TextFitMode TextFitMode { get; set; }

		public AlignHorzEnum TextAlign { get; set; }

		public AlignVertEnum LinesAlign { get; set; }

		/// <summary>
		/// The width of the widest line, after MeasureLayout.
		/// </summary>
		public float Width { get; private set; }

		/// <summary>
		/// The height of the lines, after MeasureLayout.
		/// </summary>
		public float Height { get; private set; }

		/// <summary>
		/// Drops the text and the settings.
		/// </summary>
		public void Reset()
		{
			Clear();
			WordWrap = false;
			MaxWidth = MaxHeight = null;
			TextFitMode = TextFitMode.None;
			TextAlign = AlignHorzEnum.Near;
			LinesAlign = AlignVertEnum.Top;
		}

		/// <summary>
		/// Drops the text.
		/// </summary>
		public void Clear()
		{
			_runs.Clear();
			_lines.Clear();
			Width = Height = 0;
		}

		public void AddText(string text, C1TextFormat2 format)
		{
			_runs.Add((text ?? string.Empty, format));
		}

		/// <summary>
		/// The format's font at its size times scale; where it has no glyph for a character of
		/// text (a symbol font whose cmap maps its codes only), an installed font that has one.
		/// </summary>
		private static SKFont CreateFont(C1TextFormat2 format, float scale, string text)
		{
			var data = format.Font?.GetFontFace()?.FontData;
			var typeface = data != null ? SKTypeface.FromData(SKData.CreateCopy(data)) : null;
			var missing = typeface == null ? '\0' : text.FirstOrDefault(c => !char.IsWhiteSpace(c) && !typeface.ContainsGlyph(c));
			if (missing != '\0')
				typeface = SKFontManager.Default.MatchCharacter(missing) ?? typeface;
			return new SKFont(typeface ?? SKTypeface.Default, Math.Max(format.FontSize, 0.1f) * scale);
		}

		/// <summary>
		/// Breaks the text in lines and measures them.
		/// </summary>
		public void MeasureLayout()
		{
			_scale = 1;
			Layout();
			if (TextFitMode == TextFitMode.AutoFontSize && Width > 0 && Height > 0)
			{
				float sx = MaxWidth.HasValue ? MaxWidth.Value / Width : float.MaxValue;
				float sy = MaxHeight.HasValue ? MaxHeight.Value / Height : float.MaxValue;
				float s = Math.Min(sx, sy);
				if (s < float.MaxValue)
				{
					_scale = s;
					Layout();
				}
			}
		}

		private void Layout()
		{
			_lines.Clear();
			_lineHeight = 0;
			foreach (var run in _runs)
			{
				using (var font = CreateFont(run.Format, _scale, run.Text))
				{
					_lineHeight = Math.Max(_lineHeight, font.Spacing);
					foreach (var para in run.Text.Replace("\r\n", "\n").Split('\n', '\r'))
						AddLines(para, run.Format, font);
				}
			}
			Width = _lines.Count == 0 ? 0 : _lines.Max(l => l.Width);
			Height = _lines.Count * _lineHeight;
		}

		private void AddLines(string text, C1TextFormat2 format, SKFont font)
		{
			if (!WordWrap || !MaxWidth.HasValue || font.MeasureText(text) <= MaxWidth.Value)
			{
				_lines.Add((text, format, font.MeasureText(text)));
				return;
			}
			var line = string.Empty;
			foreach (var word in text.Split(' '))
			{
				var candidate = line.Length == 0 ? word : line + " " + word;
				if (line.Length > 0 && font.MeasureText(candidate) > MaxWidth.Value)
				{
					_lines.Add((line, format, font.MeasureText(line)));
					line = word;
				}
				else
					line = candidate;
			}
			_lines.Add((line, format, font.MeasureText(line)));
		}

		/// <summary>
		/// Draws the lines with the layout's top left corner at location.
		/// </summary>
		internal void Draw(SKCanvas canvas, PointF location)
		{
			float top = location.Y;
			if (MaxHeight.HasValue && LinesAlign == AlignVertEnum.Center)
				top += (MaxHeight.Value - Height) / 2;
			for (int i = 0; i < _lines.Count; i++)
			{
				var line = _lines[i];
				using (var font = CreateFont(line.Format, _scale, line.Text))
				using (var paint = new SKPaint { Color = C1Graphics.ToSK(line.Format.ForeColor), IsAntialias = true })
				{
					float x = location.X;
					if (MaxWidth.HasValue && TextAlign == AlignHorzEnum.Center)
						x += (MaxWidth.Value - line.Width) / 2;
					else if (MaxWidth.HasValue && TextAlign == AlignHorzEnum.Far)
						x += MaxWidth.Value - line.Width;
					float baseline = top + i * _lineHeight - font.Metrics.Ascent;
					canvas.DrawText(line.Text, x, baseline, SKTextAlign.Left, font, paint);
				}
			}
		}
	}
}
