namespace C1.Win.Ribbon
{
	/// <summary>The caption buttons of a <see cref="C1RibbonForm"/>.</summary>
	internal enum FormButtonStyle { None, Minimize, Maximize, Close, Help }

	/// <summary>The visual states of a caption button.</summary>
	internal enum FormButtonState { Active, Inactive, Hot, Pressed }

	/// <summary>The kinds of ribbon items.</summary>
	internal enum RibbonItemTypeCode { ConfigToolBar }

	/// <summary>The item lists the collection editors edit.</summary>
	internal enum ItemListType { ConfigToolbarItems }

	/// <summary>Specifies where a tooltip appears on the screen.</summary>
	public enum PlacementMode
	{
		/// <summary>Below the item, as the ribbon places it.</summary>
		Default,
		/// <summary>At the mouse pointer.</summary>
		Mouse,
	}

	/// <summary>Names the integer constants of a <see cref="RibbonStyle"/>.</summary>
	internal enum StyleConst { FormButtonWidth, FormButtonHeight, FormButtonOffsetY, FormTitleHeight, FormTextOffsetX, FormIconOffsetX, FormIconOffsetY }

	/// <summary>Names the colours of a <see cref="RibbonStyle"/>.</summary>
	internal enum StyleColor { ActiveText, InactiveText, FormActiveGlyph, FormInactiveGlyph, FormInactiveDisabledGlyph, FormHotGlyph, FormPressedGlyph, FormHotCloseButton, FormPressedCloseButton }

	/// <summary>Names the brushes of a <see cref="RibbonStyle"/>.</summary>
	internal enum StyleBrush { FormTitle, FormHotButton, FormPressedButton, FormHotCloseButton, FormPressedCloseButton }

	/// <summary>Names the glyphs of a <see cref="RibbonStyle"/>.</summary>
	internal enum StyleGlyph { None, MinimizeButton, MaximizeButton, RestoreButton, CloseButton, HelpButton }
}
