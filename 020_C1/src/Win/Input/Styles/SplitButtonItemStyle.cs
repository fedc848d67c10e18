using System.ComponentModel;
using System.Drawing;
using C1.Win.Input.Localization;
using C1.Win.Themes;
using C1.Framework;

namespace C1.Win.Input.Styles
{
	/// <summary>
	/// Specifies the style to apply to the dropdown items of the <see cref="C1SplitButton"/>
	/// part in each state.
	/// </summary>
	public class SplitButtonItemStyle : ItemStyle
	{
		/// <summary>
		/// Registers Icon and the five per-state styles as styled properties under the
		/// "C1Input\\C1SplitButton\\Item" root, so each can be read, set and serialized by name.
		/// </summary>
		internal SplitButtonItemStyle(BaseThemeProvider provider) : 
			base(provider, "SplitButtonItemStyle", "C1Input\\C1SplitButton\\Item",
				null, new StyledPropertyInfo("Icon", typeof(StateElementStyle)),
				new StyledPropertyInfo("Default", typeof(StateElementStyle)),
				new StyledPropertyInfo("Hot", typeof(StateElementStyle)),
				new StyledPropertyInfo("Pressed", typeof(StateElementStyle)),
				new StyledPropertyInfo("HotPressed", typeof(StateElementStyle)),
				new StyledPropertyInfo("Disabled", typeof(StateElementStyle)))
		{
			// The icon style resolves its own defaults lazily through the delegate, reading the
			// Icon of the theme's default item style each time, so theme changes are picked up
			// without rebuilding this object.
			Icon = new StateElementStyle(provider, "Icon", Root + "\\Icon", 
				delegate { return ((SplitButtonItemStyle)DefaultStyle).Icon; });
		}

		#region public & defined properties

		/// <summary>
		/// The style containing display attributes 
		/// that determine the general appearance of checkbox 
		/// or icon for the drop down item.
		/// </summary>
		[C1Description("SplitButtonItemStyle.Icon", "The style containing display attributes that determine the general appearance of checkbox or icon for the drop down item.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new StateElementStyle Icon
		{
			// Hides the base Icon with a StateElementStyle-typed view over the same "Icon"
			// property slot.
			get { return (StateElementStyle)GetProperty("Icon"); }
			set { SetProperty(value, "Icon"); }
		}
		/// <exclude/>
		protected new bool ShouldSerializeIcon() { return !Icon.IsDefault; }
		/// <exclude/>
		protected new void ResetIcon() { Icon.Reset(); }

		#endregion

		#region BaseStyle Members

		/// <summary>
		/// Default style
		/// </summary>
		protected override BaseStyle DefaultStyle => ((SplitButtonStyles)this.ThemeProvider.DefaultTheme).Item;

		/// <summary>
		/// Clones the style from the current one. 
		/// </summary>
		/// <returns>The clone.</returns>
		public override BaseStyle Clone()
		{
			// The clone is built against the same theme provider, then Copy overwrites its freshly
			// created defaults with this style's values.
			SplitButtonItemStyle s = new SplitButtonItemStyle(ThemeProvider);
			s.Copy(this);
			return s;
		}
		#endregion
	}
}
