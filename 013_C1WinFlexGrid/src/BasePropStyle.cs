using System;
using System.ComponentModel;
using C1.Win.Themes;
using C1.Win.Themes.Shared;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The base of the grid's element styles: it wraps a <see cref="C1.Framework.Style"/> of an element,
	/// compares it with the default of its theme provider, and takes values from a theme under its root path.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class BasePropStyle
	{
		internal BasePropStyle(C1.Framework.Style style, string name)
		{
			Style = style;
			Name = name;
			Root = "C1FlexGrid\\GroupPanel\\" + name;
		}

		/// <summary>The element style the values live in.</summary>
		internal C1.Framework.Style Style { get; private set; }

		/// <summary>The name of the style (its place under the group panel).</summary>
		internal string Name { get; private set; }

		/// <summary>The theme path of the style's values.</summary>
		internal string Root { get; set; }

		/// <summary>The provider of the default theme the style compares with.</summary>
		internal BaseThemeProvider ThemeProvider { get; set; }

		/// <summary>The style of the default theme that corresponds to this one.</summary>
		internal virtual BasePropStyle DefaultStyle
		{
			get { return null; }
		}

		/// <summary>Whether the style holds only default values.</summary>
		internal virtual bool IsDefault
		{
			get { return true; }
		}

		/// <summary>Takes the values of another element style.</summary>
		internal virtual void Merge(C1.Framework.Style style)
		{
		}

		/// <summary>Takes the values of a theme.</summary>
		internal virtual void ApplyTheme(C1ThemeProxy tp)
		{
		}

		/// <summary>Goes back to the values of the default theme.</summary>
		internal void Reset()
		{
			BasePropStyle d = DefaultStyle;
			if (d != null)
				Merge(d.Style);
		}
	}
}
