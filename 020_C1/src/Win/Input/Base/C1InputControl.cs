using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input
{
	/// <summary>
	/// Base of the input controls: an element view whose look comes from a theme provider. A change to the
	/// provider's current theme restyles and repaints the control.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ToolboxItem(false)]
	public abstract class C1InputControl : XView
	{
		private readonly BaseThemeProvider _themeProvider;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1InputControl"/> class.
		/// </summary>
		/// <param name="themeProvider">The provider of the control's styles.</param>
		protected C1InputControl(BaseThemeProvider themeProvider)
		{
			_themeProvider = themeProvider;
			_themeProvider.ThemeChanged += ThemeProvider_ThemeChanged;
		}

		internal BaseThemeProvider ThemeProvider
		{
			get { return _themeProvider; }
		}

		private void ThemeProvider_ThemeChanged(object sender, EventArgs e)
		{
			if (Element != null)
			{
				ApplyStyle();
				Invalidate();
			}
		}

		/// <summary>
		/// Applies the current theme to the view.
		/// </summary>
		internal virtual void ApplyStyle()
		{
		}

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_themeProvider.ThemeChanged -= ThemeProvider_ThemeChanged;
				_themeProvider.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
