using System.Drawing;
using C1.Win.Input.Localization;
using C1.Win.Themes;
using System;
using System.ComponentModel;
using C1.Framework;

namespace C1.Win.Input.Styles
{
	/// <summary>
	/// Specifies the style to apply to an element that has two states: 
	/// default and selected.
	/// </summary>
	public class StateElementStyle : BaseC1FrameworkStyle
	{
		/// <summary>
		/// All three colours start as Color.Empty so an unset colour is distinguishable from an
		/// explicit one; props lets callers register extra styled properties beyond the colours.
		/// </summary>
		internal StateElementStyle(BaseThemeProvider provider, string name, string root,
			Func<BaseStyle> styleGetter, params StyledPropertyInfo[] props)
			: base(provider, name, props)
		{
			_styleGetter = styleGetter;
			Root = root;

			ForeColor = Color.Empty;
			BackColor = Color.Empty;
			BorderColor = Color.Empty;
		}

		/// <summary>
		/// Convenience overload registering only the three colour properties.
		/// </summary>
		internal StateElementStyle(BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter) :
			this(provider, name, root, styleGetter, new StyledPropertyInfo("ForeColor", typeof(Color)),
				new StyledPropertyInfo("BackColor", typeof(Color)), new StyledPropertyInfo("BorderColor", typeof(Color)))
		{
		}

		#region Public & defined properties

		/// <summary>
		/// The System.Drawing.Color used to paint the text. 
		/// By default derived from the parent's text color.
		/// </summary>
		[C1Description("Style.ForeColor", "The System.Drawing.Color used to paint the text.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color ForeColor
		{
			get { return (Color)GetProperty("ForeColor"); }
			set
			{
				SetProperty(value, "ForeColor");
			}
		}
		/// <exclude/>
		protected bool ShouldSerializeForeColor() { return !object.Equals(ForeColor, Default.ForeColor); }
		/// <exclude/>
		protected void ResetForeColor() { ForeColor = Default.ForeColor; }

		/// <summary>
		/// The System.Drawing.Color used to paint the background.
		/// By default is transparent.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[C1Description("Style.BackColor", "The System.Drawing.Color used to paint the background.")]
		public Color BackColor
		{
			get
			{
				// A brush provider takes precedence, so the stored BackColor is ignored while one
				// is attached.
				if (BackBrushProvider != null)
					return BackBrushProvider.BackColor;
				return (Color)GetProperty("BackColor");
			}
			set
			{
                // Setting a plain colour detaches any brush provider first; otherwise the getter
                // would keep returning the brush's colour and the new value would never be seen.
                BackBrushProvider = null;
                SetProperty(value, "BackColor");
			}
		}
		/// <exclude/>
		protected bool ShouldSerializeBackColor() { return !object.Equals(BackColor, Default.BackColor); }
		/// <exclude/>
		protected void ResetBackColor() { BackColor = Default.BackColor; }

		/// <summary>
		/// The System.Drawing.Color used to draw the border around the element.
		/// By default is transparent.
		/// </summary>
		[C1Description("Style.BorderColor", "The System.Drawing.Color used to draw the border around the element.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual Color BorderColor
		{
			get { return (Color)GetProperty("BorderColor"); }
			set
			{
				SetProperty(value, "BorderColor");
			}
		}
		/// <exclude/>
		protected bool ShouldSerializeBorderColor() { return !object.Equals(BorderColor, Default.BorderColor); }
		/// <exclude/>
		protected void ResetBorderColor() { BorderColor = Default.BorderColor; }
		#endregion

		#region overrides

		/// <summary>
		/// Applies the style to the specified System.Drawing.Graphics
		/// used to paint the element.
		/// </summary>
		/// <param name="dst">The C1.Framework.Style updates.</param>
		/// <returns>true if the style was applied, otherwise false.</returns>
		public override bool ApplyToStyle(C1.Framework.Style dst)
		{
			if (dst == null)
				return false;

			// Base values are applied first so the colours set below override them.
			base.ApplyToStyle(dst);

			dst.BorderColor = BorderColor;
			dst.ForeColor = ForeColor;
			// Background is written only when the target has a BackgroundBrushProvider; for any
			// other target BackColor is left untouched.
			if (dst.BackBrushProvider is BackgroundBrushProvider backBrushProvider)
			{
				if (BackBrushProvider != null)
				{
					// Brush settings are copied before BackColor is assigned, so the explicit
					// colour wins over whatever the copied brush carries.
					backBrushProvider.Copy(BackBrushProvider);
				}
				
				dst.BackColor = BackColor;
			}

			return true;
		}
		#endregion

		#region BaseStyle Members

		/// <summary>
		/// Clones the style from the current one. 
		/// </summary>
		/// <returns>The clone.</returns>
		public override BaseStyle Clone()
		{
			StateElementStyle s = new StateElementStyle(ThemeProvider, Name, Root, _styleGetter);
			s.Copy(this);
			return s;
		}

		/// <exclude/>
		protected override BaseStyle DefaultStyle
		{
			// Invoked on every access, so the default always reflects the current theme rather
			// than a snapshot.
			get { return _styleGetter(); }
		}

		private StateElementStyle Default
		{
			get { return DefaultStyle as StateElementStyle; }
		}
		#endregion

		private Func<BaseStyle> _styleGetter;
	}
}
