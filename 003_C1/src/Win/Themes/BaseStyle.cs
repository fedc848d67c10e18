using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.Win.Themes
{
	/// <summary>
	/// A named set of styled property values kept by a theme provider. Setting a value tells the provider,
	/// which reapplies the theme to its control.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class BaseStyle : IDisposable
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		private readonly StyledPropertyInfo[] _props;

		internal BaseStyle(BaseThemeProvider provider, string name, params StyledPropertyInfo[] props)
		{
			ThemeProvider = provider;
			Name = name;
			_props = props ?? new StyledPropertyInfo[0];
		}

		/// <summary>Gets the style name.</summary>
		[Browsable(false)]
		public string Name { get; }

		/// <summary>Gets or sets the path of this style inside its theme.</summary>
		[Browsable(false)]
		internal string Root { get; set; }

		/// <summary>Gets the provider this style belongs to.</summary>
		[Browsable(false)]
		internal BaseThemeProvider ThemeProvider { get; }

		/// <summary>Gets the style of the default theme that this one is compared against.</summary>
		protected abstract BaseStyle DefaultStyle { get; }

		/// <summary>Gets the value of a styled property, or null when it was never set.</summary>
		protected internal object GetProperty(string name)
		{
			object value;
			return _values.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>Sets the value of a styled property.</summary>
		protected internal void SetProperty(object value, string name)
		{
			object old;
			if (_values.TryGetValue(name, out old) && Equals(old, value))
				return;
			_values[name] = value;
			ThemeProvider?.OnStyleChanged(this);
		}

		/// <summary>Sets the value of a styled property.</summary>
		protected internal void SetProperty(string name, object value)
		{
			SetProperty(value, name);
		}

		/// <summary>Copies the styled values of another style; nested styles are copied into the existing ones.</summary>
		public virtual void Copy(BaseStyle style)
		{
			if (style == null || style == this)
				return;
			foreach (var prop in _props)
			{
				object value = style.GetProperty(prop.Name);
				var own = GetProperty(prop.Name) as BaseStyle;
				if (own != null && value is BaseStyle)
					own.Copy((BaseStyle)value);
				else
					SetProperty(value, prop.Name);
			}
		}

		/// <summary>Gets a value indicating whether every styled value equals that of the default theme.</summary>
		[Browsable(false)]
		public bool IsDefault
		{
			get
			{
				var def = DefaultStyle;
				if (def == null || def == this)
					return true;
				foreach (var prop in _props)
				{
					var own = GetProperty(prop.Name);
					var other = def.GetProperty(prop.Name);
					if (own is BaseStyle ? !((BaseStyle)own).IsDefault : !Equals(own, other))
						return false;
				}
				return true;
			}
		}

		/// <summary>Creates a copy of this style.</summary>
		public abstract BaseStyle Clone();

		/// <summary>Resets the style to the values of the default theme.</summary>
		public virtual void Reset()
		{
			var def = DefaultStyle;
			if (def != null && def != this)
				Copy(def);
		}

		/// <summary>Releases the nested styles.</summary>
		public virtual void Dispose()
		{
			foreach (var value in _values.Values)
			{
				if (value is BaseStyle)
					((BaseStyle)value).Dispose();
			}
		}
	}
}
