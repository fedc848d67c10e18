using System;
using C1.Win.Themes;
using System.ComponentModel;
using System.Drawing.Design;
using C1.Framework;
using C1.Win.RulesManager.Localization;

namespace C1.Win.RulesManager.Styles
{
	/// <summary>
	/// Represents the ButtonElement appearance for state.
	/// </summary>
	public class ClickableElementStyle : BaseElementStyle
	{
		internal ClickableElementStyle(BaseThemeProvider provider, string name, params StyledPropertyInfo[] props)
			: base(provider, name, props)
		{
		}

		/// <summary>
		/// Creates a style with one sub-style per interaction state. Each sub-style's default comes
		/// from the matching state of this style's own default.
		/// </summary>
		internal ClickableElementStyle(BaseThemeProvider provider, string name, string root, 
			Func<BaseStyle> styleGetter)
			: this(provider, name,
				new StyledPropertyInfo("Border", typeof(Thickness)),
				new StyledPropertyInfo("Padding", typeof(Thickness)),
				new StyledPropertyInfo("Margins", typeof(Thickness)),
				new StyledPropertyInfo("Corners", typeof(Corners)),
				new StyledPropertyInfo("Default", typeof(StateElementStyle)),
				new StyledPropertyInfo("Hot", typeof(StateElementStyle)),
				new StyledPropertyInfo("Pressed", typeof(StateElementStyle)),
				new StyledPropertyInfo("HotPressed", typeof(StateElementStyle)))
		{
			Root = root;
			this.StyleGetter = styleGetter;

			// State sub-styles are named by prefixing the state to this style's name, and their
			// theme paths sit under Root.
			Default = new StateElementStyle(provider, "Default" + Name, Root + "\\Default", 
				() => ((ClickableElementStyle)StyleGetter.Invoke()).Default);
			Hot = new StateElementStyle(provider, "Hot" + Name, Root + "\\Hot", 
				() => ((ClickableElementStyle)StyleGetter.Invoke()).Hot);
			Pressed = new StateElementStyle(provider, "Pressed" + Name, Root + "\\Pressed", 
				() => ((ClickableElementStyle)StyleGetter.Invoke()).Pressed);
			// This lambda is the only one that tolerates a null default and yields null in that
			// case. The other three would fail on the cast result.
			HotPressed = new StateElementStyle(provider, "HotPressed" + Name, Root + "\\HotPressed", 
				() => ((ClickableElementStyle)StyleGetter.Invoke())?.HotPressed);
		}

		#region Public
		/// <summary>
		/// Gets style containing display attributes that determine the
		/// general appearance of the element in the default state.
		/// </summary>
		[C1Description("Style.Default", "Gets style containing display attributes that determine the general appearance of the element in the default state.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Default
		{
			get { return (StateElementStyle)GetProperty("Default"); }
			set { SetProperty(value, "Default"); }
		}
		internal bool ShouldSerializeDefault()
		{
			// A state counts for serialization when any of its values differ from its defaults.
			return !Default.IsDefault;
		}
		internal void ResetDefault()
		{
			((BaseStyle)Default).Reset();
		}

		/// <summary>
		/// Gets style containing display attributes that determine the
		/// general appearance of element on the screen when the cursor
		/// is over it.
		/// </summary>
		[C1Description("Style.Hot", "Gets style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Hot
		{
			get { return (StateElementStyle)GetProperty("Hot"); }
			set { SetProperty(value, "Hot"); }
		}
		internal bool ShouldSerializeHot()
		{
			return !Hot.IsDefault;
		}
		internal void ResetHot()
		{
			((BaseStyle)Hot).Reset();
		}

		/// <summary>
		/// Gets style containing display attributes that determine the
		/// general appearance of pressed element on the screen.
		/// </summary>
		[C1Description("Style.Pressed", "Gets style containing display attributes that determine the general appearance of pressed element on the screen.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Pressed
		{
			get { return (StateElementStyle)GetProperty("Pressed"); }
			set { SetProperty(value, "Pressed"); }
		}
		internal bool ShouldSerializePressed()
		{
			return !Pressed.IsDefault;
		}
		internal void ResetPressed()
		{
			((BaseStyle)Pressed).Reset();
		}

		/// <summary>
		/// Gets style containing display attributes that determine the
		/// general appearance of the pressed element on the screen 
		/// when the cursor is over it.
		/// </summary>
		[C1Description("Style.HotPressed", "Gets style containing display attributes that determine the general appearance of the pressed element on the screen when the cursor is over it.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle HotPressed
		{
			get { return (StateElementStyle)GetProperty("HotPressed"); }
			set { SetProperty(value, "HotPressed"); }
		}
		internal bool ShouldSerializeHotPressed()
		{
			return !HotPressed.IsDefault;
		}
		internal void ResetHotPressed()
		{
			((BaseStyle)HotPressed).Reset();
		}

		/// <summary>
		/// See <see cref="BaseStyle.ApplyToStyle"/> for details.
		/// </summary>
		public override bool ApplyToStyle(C1.Framework.Style dst)
		{
			// Writes the shared element settings plus the Default state into dst. Each other state
			// is written only when dst has a matching sub-style.
			if (dst == null)
				return false;

			// The base settings are applied before the state's settings, so state colours override
			// them.
			BaseApplyToStyle(dst);
			Default.ApplyToStyle(dst);

			if (dst.Hot != null)
			{
				// Each existing state sub-style receives the same base settings as the normal
				// state before its own colours are applied.
				BaseApplyToStyle(dst.Hot);
				Hot.ApplyToStyle(dst.Hot);
			}

			if (dst.Pressed != null)
			{
				BaseApplyToStyle(dst.Pressed);
				Pressed.ApplyToStyle(dst.Pressed);
			}

			if (dst.HotPressed != null)
			{
				BaseApplyToStyle(dst.HotPressed);
				HotPressed.ApplyToStyle(dst.HotPressed);
			}

			return true;
		}

		/// <summary>
		/// Applies only the BaseElementStyle part. Derived styles can override it to add shared
		/// settings for every state.
		/// </summary>
		protected virtual void BaseApplyToStyle(C1.Framework.Style dst)
		{
			if (dst == null)
				return;
			base.ApplyToStyle(dst);
		}
		#endregion
		#region style
		/// <summary>
		/// Gets a style that serves as the default ClickableElementStyle for this Style.
		/// </summary>
		protected override BaseStyle DefaultStyle
		{
			get
			{
				// Resolved through the getter on every access, so it follows the current theme.
				return this.StyleGetter.Invoke();
			}
		}
		/// <summary>
		/// See <see cref="BaseStyle.Clone"/> for details.
		/// </summary>
		public override BaseStyle Clone()
		{
			// ThemeProvider is cast to RulesThemeProvider, so cloning fails unless the provider is
			// of that type.
			var c = new ClickableElementStyle((RulesThemeProvider)ThemeProvider, Name, Root, StyleGetter);
			c.Copy(this);
			return c;
		}
		#endregion

		internal Func<BaseStyle> StyleGetter { get; set; }

		ClickableElementStyle DefaultInternal
		{
			get { return DefaultStyle as ClickableElementStyle; }
		}
	}
}
