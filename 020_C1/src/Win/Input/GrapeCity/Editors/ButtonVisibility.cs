namespace C1.Win.Input.GrapeCity.Editors
{
	/// <summary>
	/// Marked serializable, so renaming or reordering members can break previously serialized
	/// option values.
	/// </summary>
	[System.Serializable]
	internal enum ButtonVisibility
	{
		NotShown,
		ShowAlways,
		ShowOnFocus
	}

	/// <summary>
	/// None is pinned to zero so a default-initialized field means no navigator is shown.
	/// </summary>
	[System.Serializable]
	internal enum CalendarNavigators
	{
		None = 0,
		Buttons,
		ScrollBar,
		Outlook
	}

	/// <summary>
	/// Values are explicit, so a persisted integer keeps its meaning if members are reordered.
	/// </summary>
	[System.Serializable]
	internal enum CalendarType
	{
		MonthDay = 0,
		YearMonth = 1
	}

	[System.Serializable]
	internal enum CalendarYear
	{
		Normal,
		Fiscal
	}

	[System.Serializable]
	internal enum ClipContent
	{
		IncludeLiterals = 0,
		ExcludeLiterals = 1
	}

	/// <summary>
	/// String comparison operators used by validation rules; numeric values are explicit and should
	/// stay stable.
	/// </summary>
	internal enum CompareStringOperator
	{
		Equals = 0,
		NotEquals = 1,
		Contains = 2,
		StartsWith = 3,
		EndsWith = 4
	}

	/// <summary>
	/// Ordering comparisons for validation; the values are implicit, so inserting a member shifts
	/// every later value.
	/// </summary>
	internal enum ComparedOperator
	{
		Equals,
		NotEquals,
		GreaterThan,
		GreaterThanOrEquals,
		SmallerThan,
		SmallerThanOrEquals
	}

	[System.Serializable]
	internal enum ConvertMode
	{
		NoCandidate,
		ShowCandidate,
		FirstInCandidate
	}

	internal enum CrLfMode
	{
		NoControl = 0,
		Filter = 1,
		Cut = 2
	}

	/// <summary>
	/// An enumeration of values that specify the display type of data.
	/// </summary>
	internal enum DataDisplayType
	{
		/// <summary>
		/// Data can be specified as a text or html string.
		/// </summary>
		Text,
		/// <summary>
		/// Data can be specified as an image or file path.
		/// </summary>
		Image
	}

	/// <summary>
	/// Field spins the field under the caret; Value spins the whole value.
	/// </summary>
	internal enum DateSpinMode
	{
		Field = 0,
		Value = 1
	}

	/// <summary>
	/// NotSet is -1 so that Sunday through Saturday keep the values 0 to 6, the same numbering as
	/// System.DayOfWeek.
	/// </summary>
	[System.Serializable]
	internal enum DayOfWeek
	{
		NotSet = -1,
		Sunday,
		Monday,
		Tuesday,
		Wednesday,
		Thursday,
		Friday,
		Saturday
	}

	/// <summary>
	/// The values are explicit, so code that stores or compares the integers stays valid if members
	/// are reordered.
	/// </summary>
	[System.Serializable]
	internal enum DayType
	{
		Normal  = 0,
		Holiday = 1,
		ForcedWorkday = 2,
		ForcedHoliday = 3,
		OverriddenHoliday = 4,
		DayOfWeekHoliday = 5
	}

	internal enum DecimalMode
	{
		Filter    = 0,
		Cut       = 1
	}

	/// <summary>
	/// An enumeration of values that specify alignment of displaied data.
	/// </summary>
	internal enum DisplayAlignment
	{
		/// <summary>
		/// Data will show by default alignment.
		/// </summary>
		None,
		/// <summary>
		/// Data will show by distributed alignment.
		/// </summary>
		Distributed,
		/// <summary>
		/// Data will show by distributed alignment with white space.
		/// </summary>
		DistributedWithWhiteSpace 
	}

	internal enum DropDownAnimation
	{
		None,
		Scroll,
		Slide,
		Fade,
		Center,
		Extend,
		Drag
	}

	internal enum DropDownDirection
	{
		AboveLeft,
		AboveRight,
		BelowLeft,
		BelowRight,
		Left,
		Right,
		/// <summary>
		/// Default is set to 7, leaving 6 unused, so it does not follow on from Right.
		/// </summary>
		Default = 7
	}

	[System.Serializable]
	internal enum EditMode
	{
		Insert,
		Overwrite,
		FixedInsert,
		FixedOverwrite
	}

	/// <summary>
	/// An enumeration of values that specify the ellipsis mode.
	/// </summary>
	internal enum EllipsisMode
	{
		/// <summary>
		/// No ellipsis is used when data is too long for text show area.
		/// </summary>
		None = 0,
		/// <summary>
		/// Ellipsis is shown at the end of text when text too long.
		/// </summary>
		EllipsisEnd = 1,
		/// <summary>
		/// Ellipsis is shown inside of text when text too long.
		/// </summary>
		EllipsisPath = 2
	}

	/// <summary>
	/// Explicit values keep serialized settings stable.
	/// </summary>
	[System.Serializable]
	internal enum EmptyRows
	{
		StartEmpty = 0,
		AllAtEnd = 1
	}

	internal enum EraPattern
	{
		EraName = 0,
		AbbreviatedEraName = 1,
		Symbol = 2
	}

	/// <summary>
	/// Both is 3, the bitwise union of Left (1) and Right (2), although the enum carries no Flags
	/// attribute.
	/// </summary>
	internal enum ExitOnLeftRightKey
	{
		None = 0,
		Left = 1,
		Right= 2,
		Both = 3
	}

	internal enum FieldsEditMode
	{
		LeftSide,
		RightSide,
		Unfixed
	}

	/// <summary>
	/// An enumeration of values that specify the flat style of control.
	/// </summary>
	internal enum FlatStyleEx
	{
		/// <summary>
		/// Control appears flat.
		/// </summary>
		Flat = 0,
		/// <summary>
		/// No button border is drawn until the pointer moves over it.
		/// </summary>
		Popup = 1,
		/// <summary>
		/// Three-dimensional appearance.
		/// </summary>
		Standard = 2,
		/// <summary>
		/// Apperance depends on operating system settings.
		/// </summary>
		System = 3,
		/// <summary>
		/// These styles have no summary; their values continue the sequence after System (3).
		/// </summary>
		ActiveFlat = 4,
		Professional = 5,
		Office2007Blue = 6,
		Office2007Black = 7,
		Office2007Silver = 8,
	}

	[System.Serializable]
	internal enum FocusRectangle
	{
		Normal,
		Box,
		ThreeD,
		FlatButton
	}

	[System.Serializable]
	internal enum HighlightText
	{
		None,
		Field,
		All
	}

	[System.Serializable]
	internal enum HolidayOverride
	{
		None = 0,
		NextDay = 1,
		NextWorkDay = 2
	}

	/// <summary>
	/// Chooses whether hour twelve is shown as 0 or hour zero as 12 in 12-hour display.
	/// </summary>
	internal enum Hour12Mode
	{
		Hour12As0,
		Hour0As12
	}

	internal enum IPMode
	{
		IPv4,
		IPv6,
		MixedIPv6
	}

	[System.Serializable]
	internal enum ImeSentenceMode
	{
		/// <summary>
		/// ImeMode is given to IME from parent control.
		/// </summary>
		Inherit = 0,
		/// <summary>
		/// IME is disabled.
		/// </summary>
		NoControl = 1,
		/// <summary>
		/// No special behavior.
		/// </summary>
		Normal = 2,
		/// <summary>
		/// Latin words are trend to be given higher priority in Japanese sentence.
		/// </summary>
		BiasForNames = 3,
		/// <summary>
		/// Japanese words are trend to be given higher priority in Latin sentence.
		/// </summary>
		BiasForSpeech = 4,
		/// <summary>
		/// IME is enabled.
		/// </summary>
		Direct = 5
	}

	/// <summary>
	/// The numeric values are not sequential, so the members must not be renumbered. The member
	/// order does not follow the values.
	/// </summary>
	internal enum InputScopeNameValue
	{
		// Summary:
		//     Alphanumeric full-width numbers.
		AlphanumericFullWidth = 41,
		//
		// Summary:
		//     Alphanumeric half-width numbers.
		AlphanumericHalfWidth = 40,
		//
		// Summary:
		//     Default input scope.
		Default = 0,
		//
		// Summary:
		//     The email SMTP address.
		EmailSmtpAddress = 5,
		//
		// Summary:
		//     Hanja input.
		Hanja = 47,
		//
		// Summary:
		//     Hanja input full-width.
		HanjaFullWidth = 49,
		//
		// Summary:
		//     Hanja input half-width.
		HanjaHalfWidth = 48,
		//
		// Summary:
		//     Hiragana input.
		Hiragana = 44,
		//
		// Summary:
		//     Katakana input full-width.
		KatakanaFullWidth = 46,
		//
		// Summary:
		//     Katakana input half-width.
		KatakanaHalfWidth = 45,
		//
		// Summary:
		//     Numbers only.
		Number = 29,
		//
		// Summary:
		//     Full-width numbers only.
		NumberFullWidth = 39,
		//
		// Summary:
		//     Input as search strings.
		Search = 50,
		//
		// Summary:
		//     The telephone number.
		TelephoneNumber = 32,
		//
		// Summary:
		//     A URL.
		Url = 1,
	}

	/// <summary>
	/// Describes how much of a masked value has been entered: none, part or all.
	/// </summary>
	[System.Serializable]
	internal enum InputStatus
	{
		Empty = 0,
		Part = 1,
		Full = 2
	}

	/// <summary>
	/// An enumeration of values that specify kana mode.
	/// </summary>
	public enum KanaMode
	{
		/// <summary>
		/// Half-width Katakana characters.
		/// </summary>
		KatakanaHalf = 0,
		/// <summary>
		/// Katakana characters.
		/// </summary>
		Katakana = 1,
		/// <summary>
		/// Hiragana characters.
		/// </summary>
		Hiragana = 2
	}

	/// <summary>
	/// Flags enum with one distinct bit per action, so actions can be combined, for example
	/// NextField | Clear = 20.
	/// </summary>
	[System.Flags]
	[System.Serializable]
	internal enum KeyActions
	{
		NextControl = 1,
		PreviousControl = 2,
		NextField = 4,
		PreviousField = 8,
		Clear = 16,
		DropDown = 32,
		SpinUp = 64,
		SpinDown = 128,
		Now = 256,
		ThreeZero = 512,
		PopUp = 1024
	}

	/// <summary>
	/// Output and Indicator use 98 and 99, which keeps them apart from the key groups numbered 0 to
	/// 4.
	/// </summary>
	[System.Serializable]
	internal enum KeyGroups
	{
		NumKeys = 0,
		MemoryKeys = 1,
		MathKeys = 2,
		ResetKeys = 3,
		EditKeys = 4,
		Output = 98,
		Indicator = 99
	}

	/// <summary>
	/// Chooses whether lengths count chars, bytes or text elements, so one character can count as
	/// more than one unit.
	/// </summary>
	internal enum LengthUnit
	{
		Char   = 0,
		Byte   = 1,
		TextElement = 2
	}

	internal enum LineDashStyle
	{
		None,
		Solid,
		Dashed,
		Dotted,
		DashDot,
		DashDotDot
	}

	/// <summary>
	/// AdjustToMaxMin is pinned to 0; the later members follow implicitly as 1 to 4.
	/// </summary>
	internal enum MaxMinBehavior
	{
		AdjustToMaxMin = 0,
		Clear           ,
		Restore         ,
		CancelInput     ,
		Keep
	}

	internal enum MonthPattern
	{
		MonthName = 0,
		AbbreviatedMonthName = 1,
		Number = 2
	}

	/// <summary>
	/// Default is 0, so January to December keep their calendar numbers 1 to 12.
	/// </summary>
	[System.Serializable]
	internal enum Months
	{
		Default = 0,
		January = 1,
		February = 2,
		March = 3,
		April = 4,
		May = 5,
		June = 6,
		July = 7,
		August = 8,
		September = 9,
		October = 10,
		November = 11,
		December = 12
	}

	[System.Serializable]
	internal enum NavigatorOrientation
	{
		Left = 0,
		Top = 1,
		Right = 2,
		Bottom = 3
	}

	/// <summary>
	/// Digits adds spinning the digit at the caret to the Field and Value modes of DateSpinMode.
	/// </summary>
	internal enum NumberSpinMode
	{
		Field  = 0,
		Value  = 1,
		Digits = 2
	}

	internal enum PasswordRevelationMode
	{
		None = 0,
		ShowEyeButton = 1,
		ShowLastTypedChar = 2
	}

	[System.Serializable]
	internal enum PickDays
	{
		NormalDay    = 0,
		TrailingDay  = 1,
		MinMaxDay    = 2
	}

	/// <summary>
	/// An enumeration of values that specify display mode of Japanese reading string.
	/// </summary>
	public enum ReadingStringOutputMode
	{
		/// <summary>
		/// Append to control.Text
		/// </summary>
		Append = 0,
		/// <summary>
		/// Replace from control.Text
		/// </summary>
		Replace = 1,
		/// <summary>
		/// Intelligence append control.Text
		/// </summary>
		Intelligence = 2
	}

	/// <summary>
	/// Ceiling and Floor ignore midpoints; the other two differ only on exact halves, for example
	/// 2.5 becomes 3 or 2.
	/// </summary>
	internal enum RoundPattern
	{
		Ceiling = 0,
		Floor = 1,
		MidpointRoundAwayFromZero = 2,
		MidpointRoundToEven = 3
	}

	[System.Serializable]
	internal enum ScrollBarMode
	{
		Fixed = 0,
		Automatic = 1
	}

	[System.Serializable]
	internal enum ScrollTipAlignment
	{
		Default  = 0,
		TopLeft = 1,
		BottomRight = 2,
		Center = 3
	}

	[System.Serializable]
	internal enum ShowLiterals
	{
		Always = 0,
		PostDisplay = 1,
		PreDisplay = 2
	}

	internal enum SideButtonBehavior
	{
		None = 0,
		SpinUp = 1,
		SpinDown = 2
	}

	internal enum SignState
	{
		None,
		Positive,
		Negative
	}

	internal enum SymbolDirection
	{
		Left = 0,
		Up = 1,
		Right = 2,
		Down = 3
	}

	/// <summary>
	/// None is -1 so that the drawable symbols start at 0.
	/// </summary>
	internal enum Symbols
	{
		None = -1,
		Arrow = 0,
		ArrowUnderline = 1,
		ArrowDoubleUnderline = 2,
		ArrowThickUnderline = 3,
		ArrowOverline = 4,
		ArrowDoubleOverline = 5,
		ArrowThickOverline = 6,
		DoubleArrow = 7,
		Dot = 8,
		ZoomIn = 9,
		ZoomOut = 10
	}

	internal enum SystemSoundType
	{
		Asterisk,
		Beep,
		Exclamation,
		Hand,
		Question
	}

	[System.Serializable]
	internal enum TabAction
	{
		Control = 0,
		Field = 1
	}

	internal enum TabCharMode
	{
		NoControl,
		Filter,
		Cut
	}

	/// <summary>
	/// Marked obsolete, so any remaining use produces a compiler warning.
	/// </summary>
	[System.Serializable]
	[System.Obsolete]
	internal enum Templates
	{
		Outlook       = 0,
		MonthCalendar = 1,
		System        = 2
	}

	[System.Serializable]
	internal enum TextEffect
	{
		Flat = 0,
		Inset = 1,
		Raised = 2,
		InsetLite = 3,
		RaisedLite = 4
	}

	internal enum ToolBarDockPositionStyle
	{
		Left,
		Right,
		Top,
		Bottom
	}

	internal enum ToolStripButtonAction
	{
		Copy,
		Paste,
		Cut,
		Delete,
		Undo,
		Redo,
		InsertImage,
		AlignmentLeft,
		AlignmentCenter,
		AlignmentRight,
		Bullet,
		IndentIncrease,
		IndentDecrease,
		Bold,
		Italic,
		Underline,
		Strikeout,
		LoadFile,
		SaveFile,
		None
	}

	/// <summary>
	/// An enumeration of possible display options for the <see cref="TouchToolBar"/>.
	/// </summary>
	[System.Flags]
	internal enum TouchToolBarDisplayOptions
	{
		/// <summary>
		/// Disable the preview tool bar.
		/// </summary>
		None = 0,
		/// <summary>
		/// The preview tool bar appears when the user touches or clicks and holds a C1TextBox or RichTextBox control.
		/// </summary>
		PressAndHold = 1,
		/// <summary>
		/// The preview tool bar appears when the user selects text in a C1TextBox or RichTextBox control.
		/// </summary>
		TapSelection = 2,
		/// <summary>
		/// The preview tool bar appears when the user selects text and then touches the rotation grip.
		/// </summary>
		TapGripper = 4
	}

	/// <summary>
	/// An enumeration of possible values that allows validation of the content of the 
	/// control before allowing the focus to move to the next control.
	/// </summary>
	internal enum ValidateMode
	{
		/// <summary>
		/// The data in the control does not need validation.
		/// </summary>
		ValidateNone = 0,
		/// <summary>
		/// The data uses postvalidation for watermark.
		/// </summary>
		Validate = 1
	}

	/// <summary>
	/// Adds ValidateEx to the two ValidateMode values, keeping the same numbers for the shared
	/// members.
	/// </summary>
	internal enum ValidateModeEx
	{
		ValidateNone = 0,
		Validate = 1,
		ValidateEx = 2
	}

	internal enum ValueProcessOption
	{
		Keep,
		Clear,
		Restore
	}

	internal enum ValueSignControl
	{
		NoControl,
		Positive,
		Negative
	}

	/// <summary>
	/// Each week gets its own bit; All = 63 combines every week including LastWeek.
	/// </summary>
	[System.Flags]
	internal enum WeekFlags
	{
		None = 0,
		FirstWeek = 1,
		SecondWeek = 2,
		ThirdWeek = 4,
		FourthWeek = 8,
		FifthWeek = 16,
		LastWeek = 32,
		All = FirstWeek | SecondWeek | ThirdWeek | FourthWeek | FifthWeek | LastWeek
	}

	internal enum WeekdayPattern
	{
		WeekdayName = 0,
		AbbreviatedWeekdayName = 1
	}

	internal enum WrapMode
	{
		NoWrap = 0,
		WordWrap = 1,
		CharWrap = 2
	}

	/// <summary>
	/// FourDigitYear is 0, so a default-initialized field uses four-digit years.
	/// </summary>
	internal enum YearDigitType
	{
		FourDigitYear = 0,
		TwoDigitYear  = 1
	}

}
