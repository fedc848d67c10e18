/*
 * Holds a themable bar appearance of background color and border color, stored by key, with
 * defaults read through a getter supplied at construction. BackColor defers to BackBrushProvider
 * whenever one is set, and assigning BackColor drops that provider. ApplyToStyle always sets the
 * target's border color, but sets its background only when the target's brush provider is a
 * BackgroundBrushProvider. Clone rebuilds the style with the same provider, name, root and getter,
 * then copies the values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
	public class StateBarStyle : BaseC1FrameworkStyle
	{
		#region Fields

		/// <summary>
		/// Called on every DefaultStyle read, so ShouldSerialize and Reset see the current default.
		/// </summary>
		private Func<BaseStyle> _styleGetter;

		#endregion

		#region Constructors

		#region ** internal
		
		internal StateBarStyle(BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter) : this(provider, name, root, styleGetter, 
			new StyledPropertyInfo("BackColor", typeof(Color)), 
			new StyledPropertyInfo("BorderColor", typeof(Color))
			)
		{
		}

		internal StateBarStyle(BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter, params StyledPropertyInfo[] props) : base(provider, name, props)
		{
			_styleGetter = styleGetter;
			Root = root;
			// Going through the setter also clears BackBrushProvider, so a new instance starts
			// with only the stored color.
			BackColor = Color.Empty;
			BorderColor = Color.Empty;
		}

		#endregion

		#endregion

		#region Properties

		#region ** public

		[C1Description("Style.BorderColor", "The System.Drawing.Color used to draw the border around the element.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual Color BorderColor
		{
			get { return (Color)GetProperty("BorderColor"); }
			set { SetProperty(value, "BorderColor"); }
		}

		protected bool ShouldSerializeBorderColor()
		{
			// Default is an 'as' cast, so the getter must return a StateBarStyle for this
			// comparison to work.
			return !Equals(BorderColor, Default.BorderColor);
		}

		protected void ResetBorderColor()
		{
			BorderColor = Default.BorderColor;
		}

		[C1Description("Style.BackColor", "The System.Drawing.Color used to paint the background.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color BackColor
		{
			get
			{
				// Without a brush provider, the stored key is used. With a brush provider, its
				// color takes precedence.
				if(BackBrushProvider == null)
				{
					return (Color)GetProperty("BackColor");
				}

				return BackBrushProvider.BackColor;
			}
			set
			{
				BackBrushProvider = null;
				SetProperty(value, "BackColor");
			}
		}

		protected bool ShouldSerializeBackColor()
		{
			return !Equals(BackColor, Default.BackColor);
		}

		protected void ResetBackColor()
		{
			BackColor = Default.BackColor;
		}

		#endregion

		#region ** private

		private StateBarStyle Default => DefaultStyle as StateBarStyle; 

		#endregion

		#endregion

		#region Overrides

		#region ** methods

		public override bool ApplyToStyle(Framework.Style dst)
		{
			if(dst == null)
			{
				return false;
			}

			base.ApplyToStyle(dst);
			
			// Only the color is applied; no border thickness key exists in this style.
			dst.BorderColor = BorderColor;

			if(dst.BackBrushProvider is BackgroundBrushProvider provider)
			{
				if(BackBrushProvider != null)
				{
					// Brush settings are copied into the target's existing provider, not swapped
					// in.
					provider.Copy(BackBrushProvider);
				}

				// Read through the getter, so when a provider exists its color is the one applied.
				dst.BackColor = BackColor;
			}

			return true;
		}

		public override BaseStyle Clone()
		{
			var temp = new StateBarStyle(ThemeProvider, Name, Root, _styleGetter);
			temp.Copy(this);
			return temp;
		}

		#endregion

		#region ** properties

		protected override BaseStyle DefaultStyle => _styleGetter();

		#endregion

		#endregion
	}
}
