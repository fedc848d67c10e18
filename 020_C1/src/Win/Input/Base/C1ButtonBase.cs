/*
 * Implements a themed button base whose visible state (text, alignment, trimming, pressed, default
 * and hotkey display) lives in a view element, with images and icons handled by a separate image
 * service that pushes icon changes and repaint requests back to the control. Keyboard and mouse
 * overrides turn Enter, Space and left-button release into click and pressed-state changes on that
 * view. The second half supplies resource-backed description and category attributes, and
 * per-character sets that list alternative spellings of one character: case, half/full width,
 * hiragana/katakana and small/large kana. A character filter checks a string one character cluster
 * at a time and, when a character is refused, tries those alternative spellings as replacements.
 */
using C1.Framework;
using C1.Win.Input.Base;
using C1.Win.Input.Localization;
using C1.Win.Input.Utils;
using C1.Win.Input.View;
using C1.Util.Win;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace C1.Win.Input.Base
{
    /// <summary>
    /// Represents a button control.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), ToolboxItem(false)]
    public abstract class C1ButtonBase : C1InputControl, IButtonBase
    {
        /// <summary>
        /// Windows message that reports changes to the window's UI state flags, such as whether
        /// keyboard accelerators are shown; WndProc watches it to toggle mnemonic underlines.
        /// </summary>
        private const int WM_UPDATEUISTATE = 0x0128;
        /// <summary>
        /// Action code in the low word of WM_UPDATEUISTATE meaning a UI state flag is being
        /// cleared, for example the flag that hides accelerators.
        /// </summary>
        private const int UIS_CLEAR = 2;

        /// <summary>
        /// Owns the Image, ImageList, ImageIndex, ImageKey and Icon state for this button; its
        /// events feed the resulting icon into View and request repaints.
        /// </summary>
        private readonly ImageToIconService _imageService;

        /// <summary>
        /// The element that draws and stores the button's state; most public properties below
        /// simply forward to it, so each derived class must supply one.
        /// </summary>
        internal abstract IButtonBaseView View { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1ButtonBase"/> class.
        /// </summary>
        /// <param name="provider">Theme provider.</param>
        protected C1ButtonBase(Themes.BaseThemeProvider provider) : base(provider)
        {
            // ResizeRedraw repaints the whole button on any resize, and OptimizedDoubleBuffer
            // avoids flicker when the view element redraws.
            SetStyle(ControlStyles.ResizeRedraw |
                ControlStyles.StandardClick |
                ControlStyles.CacheText |
                ControlStyles.OptimizedDoubleBuffer, true);

            // The service is created and subscribed before any image property can be set, so an
            // icon computed later always reaches View.
            this._imageService = new ImageToIconService();
            this._imageService.ControlInvalidated += ImageService_ControlInvalidated;
            this._imageService.IconUpdated += ImageService_IconUpdated;
            // Alignment defaults are pushed straight into View so they match the DefaultValue
            // attributes on TextAlign and ImageAlign.
            this.ImageAlign = ContentAlignment.MiddleCenter;
            this.TextAlign = ContentAlignment.MiddleCenter;
            // _useMnemonic starts false, so this assignment is a real change and sets
            // View.HotkeyPrefix to Hide, meaning underlines appear only when Windows asks for
            // them.
            this.UseMnemonic = true;

            // init element
            this.Element = (Element)this.View;
            // Element has just been taken from the abstract View, read here inside the base
            // constructor before any derived constructor body runs, so derived classes must return
            // a usable view without relying on their own constructor code; styling then starts
            // from the current theme.
            this.ApplyStyle();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Dispose managed resources</param>
        protected override void Dispose(bool disposing)
        {
            // Managed parts are released only on an explicit Dispose, not from a finalizer,
            // because the view and the image service are managed objects.
            if (disposing)
            {
                this.View.Dispose();
                this._imageService.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The view is styled first from the current theme, then the base class applies its own
        /// styling on top of it.
        /// </summary>
        internal override void ApplyStyle()
        {
            this.View.ApplyStyle(ThemeProvider.CurrentTheme);
            base.ApplyStyle();
        }

        /// <summary>
        /// Called by the image service whenever its resolved icon changes, for example after Image
        /// or ImageList is replaced, so the view draws the new icon.
        /// </summary>
        private void ImageService_IconUpdated(object sender, IconChangedEventArgs e)
        {
            this.View.Icon = e.Icon;
        }

        /// <summary>
        /// Repaints the whole control when the image service reports a visual change that does not
        /// come with a new icon.
        /// </summary>
        private void ImageService_ControlInvalidated(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the button is the default button.
        /// </summary>
        protected bool IsDefault
        {
            // Default-button state is kept on the view so it can draw the default appearance;
            // derived buttons set it through this property.
            get
            {
                return this.View.IsDefault;
            }
            set
            {
                this.View.IsDefault = value;
            }
        }

        /// <summary>
        /// Gets the size of an element when the client calls PerformLayout().
        /// </summary>
        /// <param name="proposedSize">
        /// The size that the element should be if sufficient space is available. 
        /// Specify System.Int32.MaxValue for a value to indicate all available space in that dimension.
        /// </param>
        /// <returns>The size.</returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // With AutoSize on, proposedSize is ignored and the size comes from laying out the
            // element twice: once fixed at MinimumSize, then again with automatic width and height
            // so it grows to fit its content.
            if (AutoSize)
            {
                // Starting from MinimumSize means the auto-sized result is measured from that
                // baseline rather than from the element's previous size.
                this.Element.Size = this.MinimumSize;
                this.Element.SetDirty(true, false);
                this.Element.Layout();
                // Enabling automatic height and width only after the first pass lets the second
                // layout measure text and image freely.
                this.Element.AutoHeight = true;
                this.Element.AutoWidth = true;
                this.Element.SetDirty(true, false);
                this.Element.Layout();
                // The element's size after the second layout is the preferred size returned to the
                // layout engine.
                return this.Element.Size;
            }
            return base.GetPreferredSize(proposedSize);
        }

        /// <summary>
        /// Overridden. See <see cref="Control.DefaultImeMode"/>.
        /// </summary>
        protected override ImeMode DefaultImeMode
        {
            // Input method editing is turned off for buttons, since typed characters are not
            // entered into them.
            get { return ImeMode.Disable; }
        }

        /// <summary>
        /// Overridden. See <see cref="Control.DefaultSize"/>.
        /// </summary>
        protected override Size DefaultSize
        {
            // Default size comes from a shared constant so all buttons built on this class start
            // at the same size.
            get { return Utils.Consts.Button_DefaultSize; }
        }


        /// <summary>
        /// The window procedure.
        /// </summary>
        /// <param name="m">A Windows Message object.</param>
        protected override void WndProc(ref Message m)
        {
            // Hotkey underlines are only managed while UseMnemonic is true; otherwise View keeps
            // HotkeyPrefix.None as set by the UseMnemonic setter.
            if (m.Msg == WM_UPDATEUISTATE && this.UseMnemonic)
            {
                // Clearing the hide-accelerators flag, as Windows does when the user presses Alt,
                // makes the mnemonic underline visible.
                if (Win32.LOWORDU(m.WParam) == UIS_CLEAR && Win32.HIWORDU(m.WParam) == Win32.UISF_HIDEACCEL)
                {
                    this.View.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                }

                // Any UIS_SET action hides the underline again, whatever flag is named in the high
                // word.
                if (Win32.LOWORDU(m.WParam) == Win32.UIS_SET)
                {
                    this.View.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
                }
            }

            // The base window procedure always runs afterwards, so default message handling is
            // kept for this message too.
            base.WndProc(ref m);
        }

        #region Public

        /// <summary>
        /// Gets or sets a value indicationg how to trim characters that do not fit in the space available.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.Trimming", "A value indicationg how to trim characters that do not fit in the space available."),
        DefaultValue(StringTrimming.None)
        ]
        public StringTrimming Trimming
        {
            // Trimming is stored on the view; the AutoSize setter resets it to None because
            // trimmed text would defeat size-to-content.
            get
            {
                return this.View.Trimming;
            }
            set
            {
                this.View.Trimming = value;
            }
        }

        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.Text", "The text associated with this control."),
        DefaultValue(""),
        Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor)),
        SettingsBindable(true)
        ]
        public override string Text
        {
            // Text is stored on the view, not in Control's own text storage, so it is drawn
            // directly by the element.
            get
            {
                return this.View.Text;
            }
            set
            {
                // TextChanged is raised only when the value really differs; assigning the same
                // string twice raises nothing.
                if (this.View.Text != value)
                {
                    this.View.Text = value;
                    // The event fires after View already holds the new text, so handlers reading
                    // Text see the updated value.
                    this.OnTextChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Backs UseMnemonic; it starts false so the constructor's assignment of true counts as a
        /// change.
        /// </summary>
        private bool _useMnemonic;

        /// <summary>
        /// Gets or sets a value indicating whether the first character that is preceded by an ampersand (&amp;)
        /// is used as the mnemonic key of the control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.UseMnemonic", "A value indicating whether the first character that is preceded by an ampersand (&) is used as the mnemonic key of the control."),
        DefaultValue(true)
        ]
        public bool UseMnemonic
        {
            get
            {
                return this._useMnemonic;
            }
            set
            {
                // Guarding on a change keeps a repeated assignment from resetting a HotkeyPrefix
                // that WndProc may have switched to Show.
                if (this._useMnemonic != value)
                {
                    this._useMnemonic = value;
                    // True maps to Hide (ampersand marks the mnemonic, underline hidden until
                    // Windows requests it); false maps to None, so ampersands are drawn as plain
                    // text.
                    this.View.HotkeyPrefix = value ? System.Drawing.Text.HotkeyPrefix.Hide : System.Drawing.Text.HotkeyPrefix.None;
                }
            }
        }

        /// <summary>
        /// Gets or sets the C1Icon that is displayed on a button control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.Icon", "The C1Icon that is displayed on a button control."),
        DefaultValue(null)
        ]
        public C1Icon Icon
        {
            get
            {
                // Image-related getters and setters all go through the image service, which works
                // out the icon View finally draws.
                return this._imageService.Icon;
            }
            set
            {
                this._imageService.Icon = value;
            }
        }

        /// <summary>
        /// Gets or sets the position of text and image relative to each other.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.TextImageRelation", "The position of text and image relative to each other."),
        DefaultValue(TextImageRelation.Overlay)
        ]
        public TextImageRelation TextImageRelation
        {
            get
            {
                return this.View.TextImageRelation;
            }
            set
            {
                this.View.TextImageRelation = value;
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the text on the button control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.TextAlign", "The alignment of the text on the button control."),
        DefaultValue(ContentAlignment.MiddleCenter)
        ]
        public virtual ContentAlignment TextAlign
        {
            get
            {
                return this.View.TextAlign;
            }
            set
            {
                this.View.TextAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the image on the button control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.ImageAlign", "The alignment of the image on the button control."),
        DefaultValue(ContentAlignment.MiddleCenter)
        ]
        public ContentAlignment ImageAlign 
        {
            get 
            {
                return this.View.ImageAlign;
            }
            set 
            {
                this.View.ImageAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the image that is displayed on a button control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.Image", "The image that is displayed on a button control."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public Image Image
        {
            // Image is hidden from designer serialization, so a designer does not write it out
            // through this property.
            get
            {
                return this._imageService.Image;
            }
            set
            {
                this._imageService.Image = value;
            }
        }

        /// <summary>
        /// Gets or sets the image list index value of the image displayed on the button control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.Image", "The image list index value of the image displayed on the button control."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        RefreshProperties(RefreshProperties.Repaint),
        TypeConverter(typeof (ImageIndexConverter)),
        Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof (System.Drawing.Design.UITypeEditor)),
        ]
        public int ImageIndex
        {
            // The index and key editors rely on the ImageList property, which is stored on the
            // same image service.
            get
            {
                return this._imageService.ImageIndex;
            }
            set
            {
                this._imageService.ImageIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the key accessor for the image in the ImageList property.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.ImageKey", "The key accessor for the image in the ImageList property."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        RefreshProperties(RefreshProperties.Repaint),
        TypeConverter(typeof (ImageKeyConverter)),
        Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof (System.Drawing.Design.UITypeEditor)),
        ]
        public string ImageKey
        {
            get
            {
                return this._imageService.ImageKey;
            }
            set
            {
                this._imageService.ImageKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the ImageList that contains the Imagedisplayed on a button control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.ImageList", "The ImageList that contains the Imagedisplayed on a button control."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public ImageList ImageList
        {
            get
            {
                return this._imageService.ImageList;
            }
            set
            {
                this._imageService.ImageList = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the control resizes based on its contents.
        /// </summary>
        [
        C1Category("Layout"),
        C1Description("C1ButtonBase.AutoSize", "A value that indicates whether the control resizes based on its contents."),
        Browsable(true),
        EditorBrowsable(EditorBrowsableState.Always),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(false)
        ]
        public override bool AutoSize
        {
            get
            {
                // AutoSize keeps its storage in Control; this override exists to change attributes
                // and to keep the view in step.
                return base.AutoSize;
            }
            set
            {
                // Base is updated first so Control's layout logic and AutoSizeChanged see the new
                // value before the view changes.
                base.AutoSize = value;
                // The view is told separately because GetPreferredSize relies on the element's own
                // sizing behaviour.
                this.View.SetAutoSize(value);
                if (value)
                {
                    // Turning AutoSize on clears trimming, because text that is sized to fit
                    // should not be cut with ellipses; turning it off leaves Trimming as it is.
                    this.Trimming = StringTrimming.None;
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="P:C1.Win.Input.Base.C1ButtonBase.AutoSize"/> property changes.
        /// </summary>
        [
        C1Category("Property Changed"),
        C1Description("C1ButtonBase.AutoSizeChanged", "Occurs when the AutoSize property changes."),
        Browsable(true),
        EditorBrowsable(EditorBrowsableState.Always)
        ]
        public new event EventHandler AutoSizeChanged
        {
            // Handlers are stored on the base event, so subscribing here and subscribing through
            // Control reach the same list; the new declaration only re-exposes it with designer
            // attributes.
            add
            {
                base.AutoSizeChanged += value;
            }
            remove
            {
                base.AutoSizeChanged -= value;
            }
        }
        #endregion // Public

        #region Events

        /// <summary>
        /// Enter clicks at once on key down, while Space only presses the button and clicks on key
        /// up, matching standard button behaviour.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Events already handled by earlier code are skipped, so Enter is not turned into a
            // click twice.
            if (e.KeyCode == Keys.Enter && !e.Handled)
            {
                // OnClick is called directly, so Click handlers run before KeyDown subscribers,
                // who then see Handled set to true.
                this.OnClick(EventArgs.Empty);
                e.Handled = true;
            }
            if (e.KeyCode == Keys.Space && !e.Handled)
            {
                // Space only marks the view as pressed so it draws pushed; the click itself waits
                // for OnKeyUp.
                this.View.IsPressed = true;
                e.Handled = true;
            }
            // The base handler always runs, even after Handled was set, so KeyDown subscribers are
            // still notified.
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // A click fires only if Space is released while the view is still pressed; pressing
            // Escape in between cancels it.
            if (e.KeyCode == Keys.Space && !e.Handled && this.View.IsPressed)
            {
                this.OnClick(EventArgs.Empty);
                this.View.IsPressed = false;
                e.Handled = true;
            }
            // Escape on key up drops the pressed state, so a later Space release produces no
            // click.
            if (e.KeyCode == Keys.Escape && !e.Handled)
            {
                this.View.IsPressed = false;
                e.Handled = true;
            }
            base.OnKeyUp(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The captured element wins over a hit test, so releasing the mouse outside the button
            // still reaches the element that was pressed.
            Element element = this.CapturedElement ?? this.HitTest(e.Location);
            // Only a left-button release on a button view clears the pressed look; the click
            // itself is left to the base handler and StandardClick.
            if (element is IButtonBaseView && element.IsPressed && e.Button == MouseButtons.Left)
            {
                element.IsPressed = false;
            }
            base.OnMouseUp(e);
        }

        #endregion // Events

        protected override void OnGotFocus(EventArgs e)
        {
            // Focus may arrive during teardown; once disposed nothing is done. Otherwise, if no
            // inner element holds focus, the whole root element is focused so the full-rectangle
            // focus cue is drawn.
            if (this.IsDisposed)
            {
                return;
            }
            // This will provide whole rectangle with "sting border, i.e. this is the current control element".
            if (this.FocusedElement == null)
                this.Focus(this.Element);
            base.OnGotFocus(e);
        }
    }
}
namespace C1.Win.Input.GrapeCity
{
    /// <summary>
    /// SR class.
    /// </summary>
    internal class SR : C1.Framework.SR<Resources.Strings>
    {
    }

    /// <summary>
    /// SR及びResourcesを使用したDescriptionAttributeです。
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal class SRDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        // Fields
        private bool _replaced;

        // Methods
        public SRDescriptionAttribute(string description)
            : base(description)
        {
        }

        // Properties
        public override string Description
        {
            // The constructor argument is used as a resource key; the first read swaps it for the
            // localized string and later reads return the stored result.
            get
            {
                if (!this._replaced)
                {
                    // The flag is set before the lookup, so the lookup is attempted once only,
                    // even if it yields the key or an empty string.
                    this._replaced = true;
                    base.DescriptionValue = SR.GetString(base.Description);
                }
                return base.Description;
            }
        }

        public override object TypeId
        {
            get
            {
                // TypeId is taken from the type of the first DescriptionAttribute found on
                // ISupportInitialize, falling back to the base TypeId when there is none.
                object[] objArray1 =
                    typeof(ISupportInitialize)
                        .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), true);
                if (objArray1.Length == 0)
                {
                    return base.TypeId;
                }
                // The runtime type of that attribute is returned rather than this class's type, so
                // this attribute shares a TypeId with that DescriptionAttribute type.
                return objArray1[0].GetType();
            }
        }
    }

    /// <summary>
    /// SR及びResourcesを使用したCategoryAttributeです。
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal class SRCategoryAttribute : System.ComponentModel.CategoryAttribute
    {
        // Methods
        public SRCategoryAttribute(string category)
            : base(category)
        {
        }

        /// <summary>
        /// CategoryAttribute calls this to localize the category name; the name given in the
        /// constructor is treated as a resource key.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return SR.GetString(value);
        }
    }
}
namespace C1.Win.Input.GrapeCity.Text
{
    #region Child Class

    /// <summary>
    /// 英文字に対する半角／全角の一連の文字列の変換パターンを取得することを可能とする IConvertedCharSetEnumerator インターフェイスの実装を提供します。
    /// </summary>
    internal class AlphabetConvertedCharSet : ConvertedCharSet
    {
        // Methods
        public AlphabetConvertedCharSet(char alphabetCharacter)
        {
            // Only alphabet characters are accepted; any other character throws, so other
            // characters must use another ConvertedCharSet.
            if (!CharHelper.IsAlphabet(alphabetCharacter))
            {
                throw new ArgumentException(SR.GetString("AlphabetConvertedCharSetEnumerator.AlphabetConvertedCharSet"));
            }
            this._seed = alphabetCharacter;
        }

        // Properties
        public override char[] Seed
        {
            get
            {
                // A new array is returned on every call, so callers cannot change the stored seed.
                return new char[] { this._seed };
            }
        }

        public override char Key
        {
            get
            {
                // Key is the uppercase full-width form whatever the seed's case or width; for
                // example 'a' becomes 'A' and then 'Ａ', and 'Ａ' is returned unchanged.
                char ch1 = CharHelper.IsLower(this._seed) ? char.ToUpper(this._seed, System.Globalization.CultureInfo.InvariantCulture) : this._seed;
                if (!CharHelper.IsFullWidth(ch1))
                {
                    return CharHelper.ToFullWidth(ch1);
                }
                return ch1;
            }
        }

        // Fields
        private char _seed;

        // Methods
        public override IConvertedCharSetEnumerator GetEnumerator()
        {
            // Each call returns a new enumerator positioned before the first candidate.
            return new AlphabetConvertedCharSetEnumerator(this);
        }

        // Nested Types
        private class AlphabetConvertedCharSetEnumerator : IConvertedCharSetEnumerator
        {
            // Methods
            public AlphabetConvertedCharSetEnumerator(AlphabetConvertedCharSet owner)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException("owner");
                }
                this._owner = owner;
            }

            /// <summary>
            /// Reset returns to Start, where Current is null until MoveNext is called again.
            /// </summary>
            public void Reset()
            {
                this._step = Steps.Start;
            }

            public bool MoveNext()
            {
                // Steps advance one at a time; for seed 'a' the three candidates are 'A' (case
                // swapped), 'ａ' (width swapped) and 'Ａ' (both swapped).
                this._step = (Steps)(_step + 1);
                // Past the last candidate the step is held at End, so further MoveNext calls keep
                // returning false instead of running beyond the enum.
                if (this._step >= Steps.End)
                {
                    this._step = Steps.End;
                    return false;
                }
                return true;
            }

            // Properties
            public char[] Current
            {
                get
                {
                    switch (this._step)
                    {

                        // Before the first MoveNext and after the last, Current is null rather
                        // than throwing.
                        case Steps.Start:
                        case Steps.End:
                            return null;

                        // Case is swapped using the invariant culture, so the result does not
                        // change with the current UI culture.
                        case Steps.LowerUpper:
                            return new char[] {
                                                                      CharHelper.IsLower(this._owner._seed)
                                                                       ? char.ToUpper(this._owner._seed, System.Globalization.CultureInfo.InvariantCulture)
                                                                       : char.ToLower(this._owner._seed, System.Globalization.CultureInfo.InvariantCulture)
                                                                   };

                        case Steps.HalfFull:
                            return new char[] {
                                                                      CharHelper.IsFullWidth(this._owner._seed)
                                                                       ? CharHelper.ToHalfWidth(this._owner._seed)
                                                                       : CharHelper.ToFullWidth(this._owner._seed)
                                                                   };

                        // The case swap is applied first and the width swap is applied to that
                        // result, giving a candidate that differs in both.
                        case Steps.LowerUpperThenHalfFull:
                            char ch1 = CharHelper.IsLower(this._owner._seed) ? char.ToUpper(this._owner._seed, System.Globalization.CultureInfo.InvariantCulture) : char.ToLower(this._owner._seed, System.Globalization.CultureInfo.InvariantCulture);
                            return new char[] { CharHelper.IsFullWidth(ch1) ? CharHelper.ToHalfWidth(ch1) : CharHelper.ToFullWidth(ch1) };
                        default:
                            return null;
                    }
                }
            }

            // Fields
            private AlphabetConvertedCharSet _owner;
            /// <summary>
            /// Starts at Start (0) by default, so the first MoveNext moves to LowerUpper.
            /// </summary>
            private Steps _step;

            // Nested Types
            private enum Steps
            {
                Start = 0,
                LowerUpper = 1,
                HalfFull = 2,
                LowerUpperThenHalfFull = 3,
                End = 4
            }
        }
    }

    /// <summary>
    /// ひらがな／カタカナに対する半角／全角、および小文字／大文字の一連の文字列の変換パターンを取得することを可能とする
    /// IConvertedCharSetEnumerator インターフェイスの実装を提供します。
    /// </summary>
    internal class KanaConvertedCharSet : ConvertedCharSet
    {
        /// <summary>
        /// Holds one character, or two when a half-width katakana and the following character can
        /// combine into one full-width character.
        /// </summary>
        private char[] _seed;

        #region Constructors
        public KanaConvertedCharSet(char kanaCharacter)
        {
            // The first character must be hiragana or katakana; anything else throws.
            if (!CharHelper.IsHiragana(kanaCharacter) && !CharHelper.IsKatakana(kanaCharacter))
            {
                throw new ArgumentException(SR.GetString("KanaConvertedCharSetEnumerator.KanaConvertedCharSet"));
            }
            this.Initialize(new char[] { kanaCharacter });
        }

        public KanaConvertedCharSet(char kanaCharacter, char followedCharacter)
        {
            if (!CharHelper.IsHiragana(kanaCharacter) && !CharHelper.IsKatakana(kanaCharacter))
            {
                throw new ArgumentException(SR.GetString("KanaConvertedCharSetEnumerator.KanaConvertedCharSet"));
            }
            // The following character is offered, but Initialize keeps it only when it combines
            // with the first.
            this.Initialize(new char[] { kanaCharacter, followedCharacter });
        }

        private void Initialize(char[] characters)
        {
            // Stays false unless the half-width conversion reports that the pair combines.
            var canCombine = false;
            // 半角カナの場合、清音 + 濁（半濁）音で２文字の組み合わせで考えて文字列で格納する。
            if (characters.Length == 2 && CharHelper.IsKatakana(characters[0]) && !CharHelper.IsFullWidth(characters[0]))
            {
                // Only a two-character input whose first character is half-width katakana is
                // tested for combining; the return value is discarded and just the flag is used.
                CharHelper.ToFullWidth(out canCombine, characters);
            }

            if (canCombine)
            {
                // A combining pair is kept whole, so later conversions and the filter's consumed
                // length treat both characters as one unit.
                this._seed = characters;
            }
            else
            {
                // Otherwise only the first character is kept, and the following character is left
                // for the next filter step.
                this._seed = new char[] { characters[0] };
            }
        }
        #endregion // Constructors

        #region Properties
        public override char[] Seed
        {
            get
            {
                // A copy is returned so callers cannot change the stored seed.
                return (char[])this._seed.Clone();
            }
        }

        public override char Key
        {
            get
            {
                char ch1;

                // ひらがな or 全角カタカナ ＋ 半濁点／濁点
                if(CharHelper.IsHiragana(_seed[0])) ch1 = this._seed[0];

                // 半角カタカナで、全角カタカナ２文字に分解できる場合
                if(!CharHelper.IsFullWidth(_seed[0]))
                {
                    bool canCombine;
                    // A half-width seed is first converted to full width, using both characters
                    // when they combine, and then to hiragana.
                    ch1 = CharHelper.ToFullWidth(out canCombine, this._seed);
                    ch1 = CharHelper.ToHiragana(ch1);
                }
                else
                {
                    // Full-width seeds, katakana or hiragana, are converted straight to hiragana.
                    ch1 = CharHelper.ToHiragana(this._seed[0]);
                }

                // ひらがな小文字でなければそのまま返す
                if (!CharHelper.IsLowerKana(ch1))
                {
                    // Key is therefore always a hiragana character, and small kana are returned in
                    // their large form.
                    return ch1;
                }
                else
                {
                    // 小文字の場合は大文字へ変換する。
                    return CharHelper.ToUpperKana(ch1);
                }
            }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Each call builds a new enumerator, which works out all candidates up front.
        /// </summary>
        public override IConvertedCharSetEnumerator GetEnumerator()
        {
            return new KanaConvertedCharSetEnumerator(this);
        }
        #endregion

        #region Child Class
        private class KanaConvertedCharSetEnumerator : IConvertedCharSetEnumerator
        {
            /// <summary>
            /// All candidate spellings, built once in the constructor; MoveNext and Current only
            /// step through this array.
            /// </summary>
            char[][] _items;
            /// <summary>
            /// Begins at -1 so the first MoveNext moves to the first candidate.
            /// </summary>
            int _currentIndex;

            /// <summary>
            /// Adds the character, then its large form if it is small kana, or its small form if
            /// one exists.
            /// </summary>
            private void AddHiraganaItems(char c, System.Collections.ArrayList items)
            {
                items.Add(new char[] { c });
                if (CharHelper.IsLowerKana(c))
                {
                    items.Add(new char[] { CharHelper.ToUpperKana(c) });
                }
                else if (CharHelper.HasLowerKana(c))
                {
                    items.Add(new char[] { CharHelper.ToLowerKana(c) });
                }
            }

            private void AddFullKatakana(char c, System.Collections.ArrayList items)
            {
                items.Add(new char[] { c });
                if (CharHelper.IsLowerKana(c))
                {
                    items.Add(new char[] { CharHelper.ToUpperKana(c) });
                }
                else if (CharHelper.HasLowerKana(c))
                {
                    items.Add(new char[] { CharHelper.ToLowerKana(c) });
                }
            }

            /// <summary>
            /// The input is cloned first, and a second clone is added, so the first entry keeps the
            /// original form while chars is changed for the size variant.
            /// </summary>
            private void AddHalfKatakana(char[] chars, System.Collections.ArrayList items)
            {
                chars = (char[])chars.Clone();
                items.Add(chars.Clone());
                // Only the first character gets the small/large swap; a following voicing mark is
                // kept as it is.
                if (CharHelper.IsLowerKana(chars[0]))
                {
                    chars[0] = CharHelper.ToUpperKana(chars[0]);
                    items.Add(chars);
                }
                else if (CharHelper.HasLowerKana(chars[0]))
                {
                    chars[0] = CharHelper.ToLowerKana(chars[0]);
                    items.Add(chars);
                }
            }

            /// <summary>
            /// Candidate order depends on the seed: hiragana gives hiragana, full katakana, half
            /// katakana; half-width gives half, full katakana, hiragana; full katakana gives full,
            /// half katakana, hiragana. The seed's own spelling comes first in each case.
            /// </summary>
            public KanaConvertedCharSetEnumerator(KanaConvertedCharSet owner)
            {
                // null の場合は ArgumentNullException を発生させる。
                if (owner == null)
                {
                    throw new ArgumentNullException("owner");
                }
                System.Collections.ArrayList items = new System.Collections.ArrayList();
                // A hiragana seed is always a single character, because Initialize keeps two only
                // for half-width katakana.
                if (CharHelper.IsHiragana(owner._seed[0]))
                {
                    char c = owner._seed[0];
                    this.AddHiraganaItems(c, items);

                    // The hiragana is converted to full-width katakana, and from that to half
                    // width, which may give two characters for a voiced kana.
                    c = CharHelper.ToKatakana(c);
                    this.AddFullKatakana(c, items);
                    this.AddHalfKatakana(CharHelper.ToHalfWidthEx(c), items);
                }
                else
                {
                    char c;
                    // A character that is not full width here is half-width katakana.
                    if (!CharHelper.IsFullWidth(owner._seed[0]))
                    {
                        // 半角カタカナの場合
                        this.AddHalfKatakana(owner._seed, items);
                        bool canCombine;
                        c = CharHelper.ToFullWidth(out canCombine, owner._seed);
                        // For the half-width pair ｳ plus ﾞ the hiragana step is replaced by the
                        // fixed two-character pair 'う' and '゛', with no small/large variant; other
                        // seeds go through the normal hiragana conversion.
                        this.AddFullKatakana(c, items);
                        // ヴは変換しない
                        if(owner._seed.Length==2 && owner._seed[0] == 'ｳ' && owner._seed[1] == 'ﾞ')
                        {
                            // ハンドルできるものは一回で変換する
                            items.Add(new char[] { 'う', '゛' });
                        }
                        else
                        {
                            c = CharHelper.ToHiragana(c);
                            this.AddHiraganaItems(c, items);
                        }
                    }
                    else
                    {
                        // 全角カタカナの場合
                        c = owner._seed[0];
                        // Full-width katakana lists itself first, then its half-width spelling,
                        // then hiragana.
                        this.AddFullKatakana(c, items);
                        this.AddHalfKatakana(CharHelper.ToHalfWidthEx(c), items);

                        c = CharHelper.ToHiragana(c);
                        this.AddHiraganaItems(c, items);
                    }
                }

                // The ArrayList is turned into a typed jagged array so Current can return entries
                // without casting.
                this._items = (char[][])items.ToArray(typeof(char[]));
                this._currentIndex = -1;
            }

            public char[] Current
            {
                get
                {
                    // Before the first MoveNext and after the last item, Current returns null.
                    if (this._currentIndex >= 0 && this._currentIndex < this._items.Length)
                    {
                        return this._items[this._currentIndex];
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            public void Reset()
            {
                this._currentIndex = -1;
            }
            public bool MoveNext()
            {
                // The index is not capped, so calls past the end keep returning false and Current
                // stays null.
                this._currentIndex++;
                return this._currentIndex < this._items.Length;
            }
        }
        #endregion
    }

    /// <summary>
    /// 英文字・カナ文字以外の文字に対する半角／全角、一連の文字列の変換パターンを取得することを可能とする 
    /// IConvertedCharSetEnumerator インターフェイスの実装を提供します。
    /// </summary>
    internal class NormalConvertedCharSet : ConvertedCharSet
    {
        // Methods
        public NormalConvertedCharSet(char character)
        {
            // Any character is accepted; this set only offers a width swap.
            this._seed = character;
        }

        // Properties
        public override char[] Seed
        {
            get
            {
                return new char[] { this._seed };
            }
        }

        public override char Key
        {
            get
            {
                // Key is the full-width form; a character that is already full width is returned
                // unchanged.
                if (!CharHelper.IsFullWidth(this._seed))
                {
                    return CharHelper.ToFullWidth(this._seed);
                }
                return this._seed;
            }
        }

        // Fields
        private char _seed;

        // Methods
        public override IConvertedCharSetEnumerator GetEnumerator()
        {
            return new NormalConvertedCharSetEnumerator(this);
        }

        // Nested Types
        private class NormalConvertedCharSetEnumerator : IConvertedCharSetEnumerator
        {
            // Methods
            public NormalConvertedCharSetEnumerator(NormalConvertedCharSet owner)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException("owner");
                }
                this._owner = owner;
            }

            public void Reset()
            {
                // Reset puts the enumerator back before its single candidate.
                this._step = Steps.Start;
            }

            public bool MoveNext()
            {
                // There is only one candidate, so the first MoveNext returns true and every later
                // call returns false.
                this._step = (Steps)(_step + 1);
                if (this._step >= Steps.End)
                {
                    this._step = Steps.End;
                    return false;
                }
                return true;
            }

            // Properties
            public char[] Current
            {
                get
                {
                    switch (this._step)
                    {

                        case Steps.Start:
                        case Steps.End:
                            return null;

                        // The one candidate swaps the width: half width becomes full width and
                        // full width becomes half width.
                        case Steps.HalfFull:
                            return new char[] {
                                                                      CharHelper.IsFullWidth(this._owner._seed)
                                                                       ? CharHelper.ToHalfWidth(this._owner._seed)
                                                                       : CharHelper.ToFullWidth(this._owner._seed)
                                                                   };
                        default:
                            return null;
                    }
                }
            }

            // Fields
            private NormalConvertedCharSet _owner;
            private Steps _step;

            // Nested Types
            private enum Steps
            {
                Start = 0,
                HalfFull = 1,
                End = 2
            }
        }
    }
    #endregion // Child Class

    /// <summary>
    /// Named character constants used by the text input code, covering the ideographic and ASCII
    /// spaces and a few ASCII control characters.
    /// </summary>
    internal class CharacterEncoding
    {
        #region Constants
        /// <summary>
        /// DBCS SPACE
        /// </summary>
        public const char DBCS_SPACE = '　';
        /// <summary>
        /// SBCS SPACE
        /// </summary>
        public const char SBCS_SPACE = ' ';
        /// <summary>
        /// SBCS BACKSLASH
        /// </summary>
        public const char SBCS_BACKSLASH = '\\';
        /// <summary>
        /// SBCS CARET
        /// </summary>
        public const char SBCS_CARET = '^';
        /// <summary>
        /// HORIZONTAL TAB
        /// </summary>
        public const char HORIZONTALTAB = '\t';
        /// <summary>
        /// NEW LINE
        /// </summary>
        public const char NEWLINE = '\n';
        /// <summary>
        /// CARRIAGE RETURN
        /// </summary>
        public const char CARRIAGERETURN = '\r';
        #endregion
    }
}
namespace C1.Win.Input.GrapeCity.Text.Filters
{
    /// <summary>
    /// 文字種、文字の有効性に対して適用されるフィルター機能を提供するメソッドが実装された CharacterFilter クラスを提供します。
    /// </summary>
    [Serializable]
    internal class CharacterFilter
    {
        /// <summary>
        /// True means characters that pass IsValid are accepted; false inverts the test so that
        /// only failing characters are accepted.
        /// </summary>
        private bool _include = true;
        /// <summary>
        /// When true, a refused character is tried again through PreConvert and its alternative
        /// spellings before being dropped.
        /// </summary>
        private bool _autoConvert = true;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public CharacterFilter()
        {
        }

        /// <summary>
        /// 文字種、文字の有効性に対して合致するか否かの条件を示す Boolean 値を設定、取得します。
        /// </summary>
        public bool Include
        {
            get
            {
                return _include;
            }
            set
            {
                _include = value;
            }
        }

        /// <summary>
        /// 入力が拒否された文字に対して、漢字交じり文字列における表現が可能な場合、有効な文字への自動変換を行っていいかどうかの条件を示す 
        /// Boolean 値を設定、取得します。
        /// </summary>
        public bool AutoConvert
        {
            get
            {
                return _autoConvert;
            }
            set
            {
                _autoConvert = value;
            }
        }

        /// <summary>
        /// 指定された文字が、適用された入力条件において入力を許可できる文字であるか否かを確認します。
        /// </summary>
        /// <param name="c"> char 型の入力文字です。</param>
        /// <returns> 文字が適用された入力条件において入力を許可できるなら true を返します。それ以外なら false を返します。 </returns>
        public bool IsValid(char c)
        {
            int charLength;
            // The single character becomes a one-character string at index 0; the length it
            // reports is discarded.
            return this.IsValid(c.ToString(), 0, out charLength);
        }

        /// <summary>
        /// 指定された文字列の中から条件に合致した、または合致しなかった、char型の文字を検出し、検出した文字を含んだ部分もしくは全部の文字列を提供します。
        /// また、検出したchar型文字列の長さも提供します。
        /// 文字列の中に、条件に合致した文字がないなら全ての文字を避けて、条件に合致しなかった、もしくは文字を変換した結果、条件に合致する文字を検出したなら、検出した部分
        /// （切り出した一連の文字列の変換パターンの最初の文字列の長さ）のみを避けます。
        /// </summary>
        /// <param name="text">検索される文字列です</param>
        /// <param name="index">検索を開始する文字列の位置を示すインデックスです。</param>
        /// <param name="charLength">条件に合致した検出文字列の長さを返します。条件に合致する文字がない場合は、入力文字列の長さを返します。</param>
        /// <returns>条件に合致した、または合致しなかった、文字を変換した結果、条件に合致する文字の部分、もしくは文字列の全部をを含んだ文字列を返します。
        /// 条件に合致する文字がない場合、string.Emptyを提供します。</returns>
        public virtual bool IsValid(string text, int index, out int charLength)
        {
            // The base filter judges every character invalid and reports one character consumed;
            // derived filters override this to set the real test.
            charLength = 1;
            return false;
        }

        /// <summary>
        /// 指定された文字列の中から条件に合致した、または合致しなかった、char型の文字を検出し、検出した文字を含んだ部分もしくは全部の文字列を提供します。
        /// 文字列の中に、条件に合致した文字がないなら全ての文字を避けて、条件に合致しなかった、もしくは文字を変換した結果、条件に合致する文字を検出したなら、検出した部分
        /// （切り出した一連の文字列の変換パターンの最初の文字列の長さ）のみを避けます。
        /// </summary>
        /// <param name="text">検索される文字列です。</param>
        /// <param name="index">検索を開始する文字列の位置を示すインデックスです。</param>
        /// <returns>条件に合致した、または合致しなかった、文字を変換した結果、条件に合致する文字の部分、もしくは文字列の全部をを含んだ文字列を返します。
        /// 条件に合致する文字がない場合、string.Emptyを提供します。</returns>
        public string Check(string text, ref int index)
        {
            // The consumed length is not needed by callers of this overload.
            int dummy = 1;
            int orgIndex = index;
            string result = this.Check(text, ref index, out dummy);
            // On an empty result the three-argument overload has still moved index forward, so
            // index is restored to where it started.
            if (string.IsNullOrEmpty(result))
            {
                // Checkに失敗した場合は エラーが発生した文字列(NULL入力等)でIndexが変わるのを防ぐためにもとのindexに戻す。
                index = orgIndex;
            }
            return result;
        }

        /// <summary>
        /// 指定された文字列の中から条件に合致した、または合致しなかった、char型の文字種の文字を検出し、検出した部分、もしくは文字列の全部を取得すると共に、
        /// setionの長さを返します。文字列の中に、条件に合致した文字がないなら全ての文字を避けて、合致しなかった、もしくは文字を変換した
        /// 結果、条件に合致する文字を検出したなら最初の文字のみを避けて取得します。
        /// </summary>
        /// <param name="text">検索される文字列です。</param>
        /// <param name="index">検索を開始する文字列の位置を示すインデックスです。</param>
        /// <param name="charLength">条件に合致した検出文字列の長さを返します。条件に合致する文字がない場合は、入力文字列の長さを返します。</param>
        /// <returns>条件に合致した、または合致しなかった、文字を変換した結果、条件に合致する文字の部分、もしくは文字列の全部をを含んだ文字列を返します。
        /// 条件に合致する文字がない場合、string.Emptyを返します。</returns>

        public string Check(string text, ref int index, out int charLength)
        {
            // Null or empty text, or an index out of range, yields an empty result and moves index
            // on by one so loops calling Check still end.
            if (text == null || text.Length == 0 || index < 0 || index >= text.Length)
            {
                charLength = 1;
                ++index;
                return string.Empty;
            }

            string result = string.Empty;
            charLength = 1;
            // IsValid also sets charLength, so an accepted result may span more than one char,
            // such as a whole text element.
            bool valid = this.IsValid(text, index, out charLength);
            // Accepted when the test agrees with Include: with Include true, valid text passes;
            // with Include false, invalid text passes.
            if ((valid && this.Include) || (!valid && !this.Include))
            {
                // An accepted match returns the original text unchanged; for example "abc" at
                // index 1 with one valid char returns "b" and moves index to 2.
                result = text.Substring(index, charLength);
            }
            else if (this.AutoConvert)
            {
                // Convert may change charLength, to the seed length of the candidate set or to
                // what PreConvert reported.
                result = Convert(text, index, ref charLength);
            }

            // A zero length is raised to one so index always advances and callers cannot loop
            // forever.
            if (charLength == 0)
            {
                charLength = 1;
            }

            // Index moves past the consumed text even when the result is empty, for example a
            // refused character with AutoConvert false.
            index += charLength;
            return result;
        }

        /// <summary>
        /// 指定された文字列の中から条件に合致する文字を検出し、検出した文字を含んだ部分もしくは全部の文字列を提供します。
        /// 文字列の中に、条件に合致した文字がないなら、条件に合致しない文字を見落とし、
        /// 条件に合致する文字を変換により作成し、それを提供します。
        /// また、検出した char型文字列の長さを参照型変数に提供します。
        /// </summary>
        /// <param name="text">検索される文字列です。</param>
        /// <param name="index">検索を開始する文字列の位置を示すインデックスです。</param>
        /// <param name="convertedCharacterNumber">条件に合致した検出文字列の長さを返します。条件に合致する文字がない場合は、入力文字列の長さを返します。</param>
        /// <returns></returns>
        private string Convert(string text, int index, ref int convertedCharacterNumber)
        {
            bool valid = false;
            bool isHandled;
            // Derived filters get the first chance to turn the text into an acceptable
            // replacement, and can mark the character as fully handled.
            string result = this.PreConvert(text, index, ref convertedCharacterNumber, out isHandled);
            if (!string.IsNullOrEmpty(result))
            {
                int j;
                // Every part of the PreConvert result must pass the same Include-adjusted test;
                // one failing part rejects the whole result.
                for (int i = 0; i < result.Length; i++)
                {
                    j = 1;
                    valid = (this.Include) ? this.IsValid(result, i, out j) : !this.IsValid(result, i, out j);
                    if (!valid)
                    {
                        break;
                    }
                    // Adding j-1 and then the loop's ++ skips over the whole unit IsValid
                    // measured; with j equal to 2 at i 0, the next check is at i 2.
                    i += j - 1;
                }
                if (valid)
                {
                    return result;
                }
            }

            // PreConvert()で処理済みの場合は空文字を返して終了する。
            if (isHandled)
            {
                // A handled character that produced no acceptable text is dropped without trying
                // the generic alternative spellings.
                return string.Empty;
            }

            // The alternatives for the character at index come from a ConvertedCharSet chosen from
            // the text, and are tried in the enumerator's order.
            ConvertedCharSet convertedCharSet = ConvertedCharSet.CreateConvertedCharSet(text, index);
            IConvertedCharSetEnumerator iterator = convertedCharSet.GetEnumerator();
            while (iterator.MoveNext())
            {
                // Each candidate is rebuilt as a string and checked the same way as the PreConvert
                // result.
                string trialText = new string(iterator.Current);
                for (int i = 0; i < trialText.Length; i++)
                {
                    int j = 1;
                    valid = (this.Include) ? this.IsValid(trialText, i, out j) : !this.IsValid(trialText, i, out j);
                    if (!valid)
                    {
                        break;
                    }
                    i += j - 1;
                }
                if (valid)
                {
                    // The first candidate that passes wins, and the consumed length becomes the
                    // seed length, so a combined half-width kana pair consumes two characters.
                    convertedCharacterNumber = convertedCharSet.Seed.Length;
                    return trialText;
                }
            }

            // When nothing passes, an empty string is returned and the consumed length keeps
            // whatever value it had before the candidates were tried.
            return string.Empty;
        }

        /// <summary>
        /// 条件に合致する文字を見落とし、条件に合致する文字を変換により作成し、それを返します。
        /// </summary>
        /// <param name="text">検索される文字列です。</param>
        /// <param name="index">検索を開始する文字列の位置を示すインデックスです。</param>
        /// <param name="convertedCharacterNumber">切り出した一連の文字列の変換パターンの最初の文字列の長さです。</param>
        /// <param name="isHandled">この文字のフィルター処理が完了して、親クラスの変換処理を行わない場合は true を返します。</param>
        /// <returns>条件に合致する文字の部分、もしくは文字列の全部をを含んだ文字列を返します。</returns>
        public virtual string PreConvert(string text, int index, ref int convertedCharacterNumber, out bool isHandled)
        {
            // The base filter converts nothing and leaves the decision to the candidate sets.
            isHandled = false;
            return string.Empty;
        }

        /// <summary>
        /// このフィルターに含まれる、指定された型のフィルターのリストを返します。
        /// </summary>
        /// <returns>指定された型のフィルターのリストを返します。</returns>
        public virtual System.Collections.Generic.List<T> GetChildFilters<T>() where T : CharacterFilter
        {
            // The base filter has no children, so the list holds only this filter when it is of
            // type T, and is empty otherwise.
            System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
            T child = this as T;
            if (child != null)
            {
                list.Add(child);
            }
            return list;
        }
    }

    /// <summary>
    /// ひとつのUnicode拡張書記素クラスターを1文字換算するTextCompositeFilterです。
    /// </summary>
    internal class CharMaskTextFilter : TextCompositeFilter2012
    {
        public override bool IsValid(string text, int index, out int charLength)
        {
            // The whole text element at index is measured, so a surrogate pair or a base character
            // with combining marks counts as one unit of length above 1.
            charLength = System.Globalization.StringInfo.GetNextTextElement(text, index).Length;
            // Multi-char elements are always refused, and charLength keeps their full length so
            // Check skips the whole cluster at once.
            if (charLength != 1)
            {
                return false;
            }
            // Single-char elements go to the composite filter's own test, which also sets
            // charLength.
            return base.IsValid(text, index, out charLength);
        }

        public override string PreConvert(string text, int index, ref int convertedCharacterNumber, out bool isHandled)
        {
            // Same measurement as IsValid, so PreConvert and Check agree on how many chars the
            // current element spans.
            convertedCharacterNumber = System.Globalization.StringInfo.GetNextTextElement(text, index).Length;
            if (convertedCharacterNumber != 1)
            {
                // Marking a multi-char element as handled makes Convert return empty without
                // trying alternative spellings; Check then drops the whole cluster and moves past
                // it.
                isHandled = true;
                return string.Empty;
            }
            // Single-char elements use the composite filter's normal pre-conversion.
            return base.PreConvert(text, index, ref convertedCharacterNumber, out isHandled);
        }

        /// <summary>
        /// フォーマット文字列から制約文字構造を作成します。
        /// 制約文字：
        ///     文字列に空白文字を含む場合は、『[ ]』で囲って表現します。
        /// 制約文字列：
        ///     任意一致 = 制約文字である「＊」は、ゼロ長含む任意数の文字にマッチすることをあらわす。
        ///     任意一致以外 = 未入力部分（空文字）を入力可能とすることを指定したものとする。
        /// 制約文字セット
        /// 制約文字集合
        ///     文字セット　＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
        ///         文字クラス　＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
        ///             制約文字列
        ///                 制約文字
        /// 制約文字セットを区切る文字として『|』を置く。
        /// 上記以外ならば例外を与える。
        /// </summary>
        /// <param name="format">Formatプロパティに指定する文字列です。
        /// フォーマットとなる文字列の設定を行います。
        /// フォーマット設定用文字列を使用して、フォーマット制約（数値、テキストなど）を行います。
        /// また、入力文字制限も行うことが可能になります。</param>
        protected override void ParseFormat(string format)
        {
            // A null format skips these checks and goes straight to the base parser.
            if (format != null)
            {
                // A format containing the full-width letter Ｔ is refused with ArgumentException
                // before any parsing happens.
                int index = format.IndexOf('Ｔ');
                if (index != -1)
                {
                    throw new ArgumentException(SR.GetString("Exception.TextFilter.Format.Invalid"));
                }
                // The full-width letter Ｖ is refused the same way.
                index = format.IndexOf('Ｖ');
                if (index != -1)
                {
                    throw new ArgumentException(SR.GetString("Exception.TextFilter.Format.Invalid"));
                }
            }

            // Any format that passes both checks is parsed by the composite filter as usual.
            base.ParseFormat(format);
        }
    }

}
