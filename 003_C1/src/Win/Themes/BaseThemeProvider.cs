using System;

namespace C1.Win.Themes
{
	/// <summary>
	/// Keeps the theme of one control: the empty (default) theme its subclass builds, and the current theme
	/// the control paints with. A change to a style of the current theme raises <see cref="ThemeChanged"/>.
	/// </summary>
	public abstract class BaseThemeProvider : IDisposable
	{
		private BaseStyle _emptyTheme;
		private BaseStyle _currentTheme;

		/// <summary>Builds the empty theme and assigns it to <see cref="EmptyTheme"/>.</summary>
		protected abstract void CreateEmptyTheme();

		/// <summary>Gets or sets the theme built from the defaults.</summary>
		protected internal BaseStyle EmptyTheme
		{
			get
			{
				if (_emptyTheme == null)
					CreateEmptyTheme();
				return _emptyTheme;
			}
			set { _emptyTheme = value; }
		}

		/// <summary>Gets the theme the current values are compared with and reset to.</summary>
		public virtual BaseStyle DefaultTheme
		{
			get { return EmptyTheme; }
		}

		/// <summary>Gets or sets the theme the control paints with; at first a copy of the default theme.</summary>
		public BaseStyle CurrentTheme
		{
			get
			{
				if (_currentTheme == null)
					_currentTheme = DefaultTheme.Clone();
				return _currentTheme;
			}
			set
			{
				_currentTheme = value;
				OnThemeChanged();
			}
		}

		/// <summary>Occurs when the current theme or one of its styles changes.</summary>
		public event EventHandler ThemeChanged;

		internal void OnStyleChanged(BaseStyle style)
		{
			if (_currentTheme != null)
				OnThemeChanged();
		}

		/// <summary>Raises <see cref="ThemeChanged"/>.</summary>
		protected virtual void OnThemeChanged()
		{
			ThemeChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Releases the themes.</summary>
		public virtual void Dispose()
		{
			_currentTheme?.Dispose();
			_emptyTheme?.Dispose();
		}
	}
}
