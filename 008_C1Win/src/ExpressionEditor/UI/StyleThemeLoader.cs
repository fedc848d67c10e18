using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using C1.Framework;
using C1.Win.Themes.Shared;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// Applies a theme (through its proxy) to the styles of an editor or panel theme: each styled
	/// colour, font and thickness is read from the theme under the style's path, for example
	/// C1ExpressionEditor\C1ExpressionEditorStyles\SyntaxStyles\Field\ForeColor; values the theme
	/// lacks stay as they are. Nested styles are applied in turn.
	/// </summary>
	internal static class StyleThemeLoader
	{
		public static void Apply(C1ThemeProxy tp, C1.Win.Themes.BaseStyle style)
		{
			foreach (PropertyInfo p in style.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				var visibility = (DesignerSerializationVisibilityAttribute)System.Attribute.GetCustomAttribute(p, typeof(DesignerSerializationVisibilityAttribute));
				if (!p.CanWrite || visibility == null || visibility.Visibility == DesignerSerializationVisibility.Hidden)
					continue;
				var nested = p.GetValue(style, null) as C1.Win.Themes.BaseStyle;
				if (nested != null)
				{
					Apply(tp, nested);
					continue;
				}
				if (style.Root == null)
					continue;
				string path = style.Root + "\\" + p.Name;
				if (p.PropertyType == typeof(Thickness))
				{
					if (!tp.IsTreeEmpty(path))
					{
						var t = tp.GetThickness(path);
						p.SetValue(style, new Thickness(t.Left, t.Top, t.Right, t.Bottom), null);
					}
				}
				else if (tp.HasValue(path))
				{
					if (p.PropertyType == typeof(Color))
						p.SetValue(style, tp.GetColor(path), null);
					else if (p.PropertyType == typeof(Font))
						p.SetValue(style, tp.GetFont(path), null);
				}
			}
		}
	}
}
