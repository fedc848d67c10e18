using System.ComponentModel;
using C1.Framework;

namespace C1.Win.Themes
{
	/// <summary>
	/// A <see cref="BaseStyle"/> that is applied to a <see cref="C1.Framework.Style"/> of an element tree.
	/// </summary>
	public abstract class BaseC1FrameworkStyle : BaseStyle
	{
		internal BaseC1FrameworkStyle(BaseThemeProvider provider, string name, params StyledPropertyInfo[] props)
			: base(provider, name, props)
		{
		}

		/// <summary>Gets or sets the brush provider that paints the background, if any.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BackgroundBrushProvider BackBrushProvider { get; set; }

		/// <summary>Applies this style to an element style.</summary>
		/// <returns>True when the style was applied.</returns>
		public virtual bool ApplyToStyle(Style dst)
		{
			return dst != null;
		}

		/// <inheritdoc/>
		public override void Copy(BaseStyle style)
		{
			base.Copy(style);
			var src = style as BaseC1FrameworkStyle;
			if (src != null && src != this)
				BackBrushProvider = src.BackBrushProvider;
		}
	}
}
