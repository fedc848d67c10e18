/*
 * Copies theme settings from a C1ThemeProxy into a Style, reading values by backslash-separated
 * keys under a base path. ApplyStyle first resets the background fields and then fills them
 * according to the kind of theme brush found. It then reads images, spacing, corners, borders,
 * alignment and format. ApplyHotStyle reuses ApplyStyle for the hot sub-style, and the Thickness,
 * Corners and border-edge helpers each read four optional entries.
 */
namespace C1.Win.Themes.Shared
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using C1.Framework;
	using C1.Win.Themes.Shared.Utils;

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal static class C1FrameworkHelper
	{
		internal static void ApplyStyle(C1ThemeProxy tp, Style style, string path)
		{
			// Keys are built by plain concatenation, so the path needs a trailing backslash: a
			// path of Theme\Cell becomes Theme\Cell\, and the font key becomes Theme\Cell\Font.
			if (!path.EndsWith(@"\"))
			{
				path += @"\";
			}

			string fontPath = path + "Font";

			// Font changes only when the theme has an entry for it, whereas most settings below
			// fall back to defaults and overwrite whatever the style held.
			if (tp.HasValue(fontPath))
			{
				style.Font = tp.GetFont(fontPath);
			}

			style.WordWrap = tp.GetBool(path + "WordWrap", true);
			style.Trimming = tp.GetEnum<StringTrimming>(path + "Trimming", StringTrimming.None);
			style.ForeColor = tp.GetColor(path + "ForeColor", Color.Transparent);

			ThemeBrushBase brush = ThemeBrushHelper.CreateThemeBrush(tp, path + "Background", null);

			// All background and gradient fields are reset first, so a brush that sets only some
			// of them, or no brush at all, leaves no values behind from earlier.
			style.BackColor = Color.Transparent;
			style.BackColor2 = Color.Transparent;

			style.GradientMode = GradientMode.None;
			style.GradientInterpolationColors = null;
			style.GradientBlend = null;
			style.GradientCenter = new Point(50, 50);
			style.GammaCorrection = true;

			if (brush is ThemeSolidBrush)
			{
				style.BackColor = ((ThemeSolidBrush)brush).Color;
			}
			else if (brush is ThemeTwoColorLinearBrush)
			{
				var linear = (ThemeTwoColorLinearBrush)brush;
				style.GradientMode = (GradientMode)Utils.Utils.AngleToGradientMode(linear.Angle);
				style.GammaCorrection = linear.GammaCorrection;

				style.BackColor = linear.StartColor;
				style.BackColor2 = linear.EndColor;
				style.GradientBlend = linear.Blend;
			}
			else if (brush is ThemeTwoColorRadialBrush)
			{
				var radial = (ThemeTwoColorRadialBrush)brush;
				style.GradientCenter = radial.Center;
				style.GradientMode = GradientMode.Radial;

				style.BackColor = radial.CenterColor;
				style.BackColor2 = radial.SurroundColor;
				style.GradientBlend = radial.Blend;
			}
			else if (brush is ThemeMultiColorLinearBrush)
			{
				// Multi-color brushes set interpolation colors instead of the two back colors,
				// which therefore stay transparent.
				var linear = (ThemeMultiColorLinearBrush)brush;
				style.GradientMode = (GradientMode)Utils.Utils.AngleToGradientMode(linear.Angle);
				style.GammaCorrection = linear.GammaCorrection;
				style.GradientInterpolationColors = linear.InterpolationColors;
			}
			else if (brush is ThemeMultiColorRadialBrush)
			{
				var radial = (ThemeMultiColorRadialBrush)brush;
				style.GradientCenter = radial.Center;
				style.GradientMode = GradientMode.Radial;
				style.GradientInterpolationColors = radial.InterpolationColors;
			}

			// Older theme formats keep the image settings under a Background\ subkey, while newer
			// formats keep them directly under the path.
			if (tp.FormatVersion < ThemeVersions.NewBackgroundsFormatVersion)
			{
				style.BackImage = tp.GetImage(path + @"Background\BackImage", null);
				style.BackImageAlignment = tp.GetEnum<ImageAlignment>(path + @"Background\BackImageAlignment", ImageAlignment.LeftTop);
				style.BackImageScaling = tp.GetEnum<ImageScaling>(path + @"Background\BackImageScaling", ImageScaling.Scale);
			}
			else
			{
				style.BackImage = tp.GetImage(path + @"BackImage", null);
				style.BackImageAlignment = tp.GetEnum<ImageAlignment>(path + @"BackImageAlignment", ImageAlignment.LeftTop);
				style.BackImageScaling = tp.GetEnum<ImageScaling>(path + @"BackImageScaling", ImageScaling.Scale);
			}

			style.Padding = GetThickness(tp, path + @"Padding\");
			style.Margins = GetThickness(tp, path + @"Margins\");
			style.Corners = GetCorners(tp, path + @"Corners\");
			style.Border = GetThickness(tp, path + @"Border\Thickness\");
			style.BorderColor = tp.GetColor(path + @"Border\Color", Color.Black);
			GetBorderEdges(tp, path + @"Border\BorderEdges\", style.BorderEdges);
			style.HorizontalAlignment = tp.GetEnum<Alignment>(path + "HorizontalAlignment", Alignment.Near);
			style.VerticalAlignment = tp.GetEnum<Alignment>(path + "VerticalAlignment", Alignment.Near);
			style.ImageAlignment = tp.GetEnum<ImageAlignment>(path + "ImageAlignment", ImageAlignment.LeftTop);
			style.ImageScaling = tp.GetEnum<ImageScaling>(path + "ImageScaling", ImageScaling.None);
			style.Shadow = tp.GetBool(path + "Shadow", false);

			// Format is replaced only by an entry that is present and non-empty, so an empty entry
			// keeps the existing format.
			if (tp.HasValue(path + "Format"))
			{
				string format = tp.GetString(path + "Format", String.Empty);

				if (!String.IsNullOrEmpty(format))
				{
					style.Format = format;
				}
			}
		}

		internal static void ApplyHotStyle(C1ThemeProxy tp, Style style, string path)
		{
			// When the hot tree has content, a missing hot style is cloned from the normal style.
			// Font and Format then keep the cloned values unless the theme sets them. An empty
			// tree removes the hot style.
			if (!tp.IsTreeEmpty(path))
			{
				if (style.Hot == null)
				{
					style.Hot = style.Clone();
				}

				ApplyStyle(tp, style.Hot, path);
			}
			else
			{
				style.Hot = null;
			}
		}

		/// <summary>
		/// Each missing side counts as 0. If all four are zero, Thickness.Empty is returned instead
		/// of a new value; for example, a theme that sets only Left=2 gives Thickness(2, 0, 0, 0).
		/// </summary>
		internal static Thickness GetThickness(C1ThemeProxy tp, string path)
		{
			int left = 0;
			int top = 0;
			int right = 0;
			int bottom = 0;

			if (tp.HasValue(path + "Left"))
			{
				left = tp.GetInt(path + "Left");
			}

			if (tp.HasValue(path + "Top"))
			{
				top = tp.GetInt(path + "Top");
			}

			if (tp.HasValue(path + "Right"))
			{
				right = tp.GetInt(path + "Right");
			}

			if (tp.HasValue(path + "Bottom"))
			{
				bottom = tp.GetInt(path + "Bottom");
			}

			if (left != 0 || right != 0 || top != 0 || bottom != 0)
			{
				return new Thickness(left, top, right, bottom);
			}

			return Thickness.Empty;
		}

		/// <summary>
		/// Changes the given BorderEdges in place and touches only the sides present in the theme,
		/// so missing sides keep their earlier colors.
		/// </summary>
		internal static void GetBorderEdges(C1ThemeProxy tp, string path, BorderEdges edges)
		{
			if (tp.HasValue(path + "Left"))
			{
				edges.Left = tp.GetColor(path + "Left", Color.Empty);
			}

			if (tp.HasValue(path + "Top"))
			{
				edges.Top = tp.GetColor(path + "Top", Color.Empty);
			}

			if (tp.HasValue(path + "Right"))
			{
				edges.Right = tp.GetColor(path + "Right", Color.Empty);
			}

			if (tp.HasValue(path + "Bottom"))
			{
				edges.Bottom = tp.GetColor(path + "Bottom", Color.Empty);
			}
		}

		internal static Corners GetCorners(C1ThemeProxy tp, string path)
		{
			int left_top = 0;
			int right_top = 0;
			int right_bottom = 0;
			int left_bottom = 0;

			if (tp.HasValue(path + "LeftTop"))
			{
				left_top = tp.GetInt(path + "LeftTop");
			}

			if (tp.HasValue(path + "RightTop"))
			{
				right_top = tp.GetInt(path + "RightTop");
			}

			if (tp.HasValue(path + "RightBottom"))
			{
				right_bottom = tp.GetInt(path + "RightBottom");
			}

			if (tp.HasValue(path + "LeftBottom"))
			{
				left_bottom = tp.GetInt(path + "LeftBottom");
			}

			// The constructor takes left-top, right-top, left-bottom, right-bottom, an order that
			// differs from the order the keys are read in. For example, a theme that sets only
			// RightBottom=4 gives Corners(0, 0, 0, 4).
			if (left_top != 0 || right_top != 0 || right_bottom != 0 || left_bottom != 0)
			{
				return new Corners(left_top, right_top, left_bottom, right_bottom);
			}

			return Corners.Empty;
		}
	}
}
