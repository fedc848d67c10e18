/*
 * Groups five per-state element styles into one themable item style: Default, Hot, Pressed,
 * HotPressed and Disabled. Each state is a StateElementStyle whose root extends this style's root
 * with the state name. Each state's default is the same-named state of this style's own default,
 * so defaults resolve level by level through the getter given at construction. Serialization asks
 * each child whether it still matches its default, and Reset delegates to the child rather than
 * replacing it. Clone builds a fresh instance, with new children, from the same provider, name,
 * root and getter, then copies the values over.
 */
using System;
using System.ComponentModel;
using C1.Win.Input.Localization;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
	public class ItemStyle : BaseC1FrameworkStyle
	{
		#region Fields

		/// <summary>
		/// Read through DefaultStyle on each access. The child lambdas also go through
		/// DefaultStyle, so they see its current value, not the one at construction.
		/// </summary>
		private readonly Func<BaseStyle> _styleGetter;

		#endregion

		#region Constructors

		#region ** internal
		
		internal ItemStyle(BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter) 
			: this(provider, name, root, styleGetter,
			new StyledPropertyInfo("Default", typeof(StateElementStyle)),
			new StyledPropertyInfo("Hot", typeof(StateElementStyle)),
			new StyledPropertyInfo("Pressed", typeof(StateElementStyle)),
			new StyledPropertyInfo("HotPressed", typeof(StateElementStyle)),
			new StyledPropertyInfo("Disabled", typeof(StateElementStyle)))
		{
		}

		internal ItemStyle(BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter, params StyledPropertyInfo[] props) : base(provider, name, props)
		{
			Root = root;
			_styleGetter = styleGetter;

			// With a root of "A\B", this child gets "A\B\Default". The lambda casts DefaultStyle
			// to ItemStyle, so the getter must return an ItemStyle whenever a child's default is
			// read.
			Default = new StateElementStyle(provider, "Default", root + @"\Default", () => ((ItemStyle)DefaultStyle).Default);
			Hot = new StateElementStyle(provider, "Hot", root + @"\Hot", () => ((ItemStyle)DefaultStyle).Hot);
			Pressed = new StateElementStyle(provider, "Pressed", root + @"\Pressed", () => ((ItemStyle)DefaultStyle).Pressed);
			HotPressed = new StateElementStyle(provider, "HotPressed", root + @"\HotPressed", () => ((ItemStyle)DefaultStyle).HotPressed);
			Disabled = new StateElementStyle(provider, "Disabled", root + @"\Disabled", () => ((ItemStyle)DefaultStyle).Disabled);
		}

		#endregion

		#endregion

		#region Properties

		#region ** public

		[C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Default
		{
			get { return (StateElementStyle)GetProperty("Default"); }
			set
			{
				SetProperty(value, "Default");
			}
		}

		protected bool ShouldSerializeDefault()
		{
			// The child is serialized as content only when it differs from its default; its own
			// members then decide what is written.
			return !Default.IsDefault;
		}

		protected void ResetDefault()
		{
			// Resets the existing child in place, so references already held to this state object
			// stay attached to this style.
			Default.Reset();
		}

		[C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Hot
		{
			get { return (StateElementStyle)GetProperty("Hot"); }
			set
			{
				SetProperty(value, "Hot");
			}
		}	

		protected bool ShouldSerializeHot()
		{
			return !Hot.IsDefault;
		}

		protected void ResetHot()
		{
			Hot.Reset();
		}

		[C1Description("Style.Pressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Pressed
		{
			get { return (StateElementStyle)GetProperty("Pressed"); }
			set
			{
				SetProperty(value, "Pressed");
			}
		}

		protected bool ShouldSerializePressed()
		{
			return !Pressed.IsDefault;
		}

		protected void ResetPressed()
		{
			Pressed.Reset();
		}

		[C1Description("Style.HotPressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen when the cursor is over it.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle HotPressed
		{
			get { return (StateElementStyle)GetProperty("HotPressed"); }
			set
			{
				SetProperty(value, "HotPressed");
			}
		}

		protected bool ShouldSerializeHotPressed()
		{
			return !HotPressed.IsDefault;
		}

		protected void ResetHotPressed()
		{
			HotPressed.Reset();
		}

		[C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Disabled
		{
			get { return (StateElementStyle)GetProperty("Disabled"); }
			set
			{
				SetProperty(value, "Disabled");
			}
		}

		protected bool ShouldSerializeDisabled()
		{
			return !Disabled.IsDefault;
		}

		protected void ResetDisabled()
		{
			Disabled.Reset();
		}

		#endregion

		#endregion

		#region Overrides

		#region ** properties

		protected override BaseStyle DefaultStyle => _styleGetter();

		#endregion  

		#region ** methods

		public override BaseStyle Clone()
		{
			// The constructor creates five new child styles wired to the same getter before Copy
			// overwrites the stored values.
			var temp = new ItemStyle(ThemeProvider, Name, Root, _styleGetter);
			temp.Copy(this);
			return temp;
		}

		#endregion

		#endregion
	}
}
