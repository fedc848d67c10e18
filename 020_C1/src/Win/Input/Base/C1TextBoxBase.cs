/*
 * Turns a typed Value into text and back inside a Windows Forms text box, as the abstract base of
 * input controls built on an inner TextBox that a view supplies. The constructor sets up the image
 * service and the validation, error and parse settings objects, but the view and TextBox only
 * exist once a derived class calls InitilizeView, which also forwards every TextBox event to this
 * control. Entered text goes through ParseContent (pre-validation, parsing to DataType,
 * post-validation), then CheckValidationResult for error handling, then UpdateValueWithCurrentText
 * into the Value setter. Value may be bound to a data source through a "Value" binding, whose
 * manager also decides whether the control is enabled.
 */
using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Input.Validation;
using C1.Win.Input.View;
using C1.Util.Win;
using ImageIndexConverter = System.Windows.Forms.ImageIndexConverter;
using ImageKeyConverter = System.Windows.Forms.ImageKeyConverter;
using VerticalAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using C1.Win.Input.Utils;

namespace C1.Win.Input.Base
{
    using Util = C1.Win.Input.Utils.Util;
    using Strings = C1.Win.Input.Localization.Strings;

    /// <summary>
    /// Hidden from the toolbox and from editor browsing; being abstract, it is only used through
    /// derived controls that provide a view.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ToolboxItem(false)]
    public abstract class C1TextBoxBase : C1InputControl, ITextBoxExtended, ITextBox, ITextBoxBase, IPreValidationHolder, IPostValidationHolder, IErrorInfoHolder, IParseInfoHolder, ITextBoxHolder, ISupportInitialize
    {
        /// <summary>
        /// The view set by InitilizeView. It also serves as the rendered Element and holds
        /// alignment, read-only, mark-empty and icon state, so those properties must not be used
        /// before a view exists.
        /// </summary>
        private ITextBoxBaseView _view;
        /// <summary>
        /// Same object as TextBox, seen through its internal interface. It carries edit mode, the
        /// value before editing, error state and text refresh. Most setters call its UpdateText so
        /// that the display follows the change.
        /// </summary>
        private IInternalTextBox _internalTextBox;
        /// <summary>
        /// Turns Icon, Image, ImageIndex, ImageKey and ImageList into one icon. Its events push
        /// that icon into the view and repaint the control.
        /// </summary>
        private readonly ImageToIconService _imageService;

        /// <summary>
        /// Member path within _dataSource. It is kept as an empty string rather than null and is
        /// reset to empty when the Value binding goes away or DataSource becomes null.
        /// </summary>
        private string _dataMember = string.Empty;
        /// <summary>
        /// Source object of the Value binding. DataBindings_CollectionChanged copies it from the
        /// binding; SetDataBinding stores it directly when no binding can be made yet.
        /// </summary>
        private object _dataSource;
        /// <summary>
        /// Cached descriptor of the bound field. It is dropped on every binding change and rebuilt
        /// on demand by FieldDescriptor.
        /// </summary>
        private PropertyDescriptor _fieldDescriptor;
        /// <summary>
        /// Target type for Value conversions; it starts as string.
        /// </summary>
        private Type _dataType = typeof(string);

        /// <summary>
        /// Set only while a Value binding exists in design mode. The Value setter then ignores
        /// non-null values, while clearing to DBNull is still allowed.
        /// </summary>
        private bool _valueIsLocked;
        /// <summary>
        /// Last value accepted by the Value setter. Each new value is compared with it to decide
        /// whether the text must be rebuilt; DBNull means none.
        /// </summary>
        private object _lastSetValue = DBNull.Value;
        /// <summary>
        /// Current typed value returned by Value. DBNull.Value, not null, represents an empty
        /// value.
        /// </summary>
        private object _value = DBNull.Value;

        /// <summary>
        /// Set by TabToNextControl when the move is postponed: 1 for forward, -1 for backward.
        /// </summary>
        private int _tabDirection;
        /// <summary>
        /// Culture assigned at run time. The CultureInfo getter ignores it in design mode and
        /// returns the current culture instead.
        /// </summary>
        private CultureInfo _cultureInfo = CultureInfo.CurrentCulture;

        /// <summary>
        /// Text recorded after the last accepted Value change. DataType clears it when it converts
        /// the current value to a new type.
        /// </summary>
        private string _lastParsedText;
        /// <summary>
        /// Last non-null value before Value was cleared to DBNull; in edit mode this is the value
        /// the edit started from. UpdateValueWithCurrentText saves and restores it around edit
        /// restarts.
        /// </summary>
        private object _lastValueBeforeNull;

        /// <summary>
        /// Trimming flags, with TrimEnd on by default. Changing either one refreshes the text.
        /// ParseContent uses them to count whitespace-only text as empty when ParseInfo.EmptyAsNull
        /// is set.
        /// </summary>
        private bool _trimStart;
        private bool _trimEnd = true;

        /// <summary>
        /// Limit counted in MaxLengthUnit, with 32767 as the default as in a standard TextBox.
        /// UpdateMaxChars turns it into the inner TextBox's character limit.
        /// </summary>
        private int _maxLength = 32767;
        private LengthUnit _lengthUnit;

        /// <summary>
        /// Never null: the CustomFormat setter turns null into an empty string.
        /// </summary>
        private string _customFormat = "";

        /// <summary>
        /// Never null: the NullText setter turns null into an empty string.
        /// </summary>
        private string _nullText = "";
        private FormatType _formatType;

        /// <summary>
        /// _valueChangeSuspended holds back ValueChanged during a key press. _valueChangeFired
        /// records that a change happened meanwhile, so ResumeValueChanged raises the event once.
        /// _inValueChanged stops re-entrant raising while handlers run.
        /// </summary>
        private bool _valueChangeSuspended;
        private bool _valueChangeFired;
        private bool _inValueChanged;

        /// <summary>
        /// On by default: a binding with no rows or no current position disables the control.
        /// </summary>
        private bool _disableOnNoData = true;
        /// <summary>
        /// True between ISupportInitialize.BeginInit and EndInit, while designer code sets
        /// properties. It makes Text write straight through without validation and is passed to
        /// PostValidation.SetItemType.
        /// </summary>
        private bool _initialization = false;
        
        [C1Category("Behavior")]
        [C1Description("C1TextBox.AcceptsEscape", "Indicates if the Escape key that cancels modified value is handled " +
        "by the control without passing it to the owner form (AcceptsEscape=True), or it is then passed to the form " +
        "and can close it if the form has CancelButton (AcceptsEscape=False).")]
        [DefaultValue(true)]
        public bool AcceptsEscape { get; set; } = true;

        /// <summary>
        /// Subscribes to the image service and the four settings objects before any view exists.
        /// TextBox, _view and _internalTextBox stay null until a derived class calls InitilizeView,
        /// so members that use them cannot run before then.
        /// </summary>
        protected C1TextBoxBase(C1.Win.Themes.BaseThemeProvider themeProvider)
            : base(themeProvider)
        {
            _imageService = new ImageToIconService();
            _imageService.ControlInvalidated += ImageService_ControlInvalidated;
            _imageService.IconUpdated += ImageService_IconUpdated;

            // Double buffering reduces flicker when the view repaints.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // Watches the binding collection so that data source, member, enabled state and
            // manager handlers follow the Value binding, however it was added or removed.
            DataBindings.CollectionChanged += DataBindings_CollectionChanged;

            // Each settings object gets this control as holder. Their events are raised again
            // through the protected On... methods, so subscribers and subclasses see them on this
            // control.
            PreValidation = new PreValidation(this);
            PreValidation.Validating += PreValidation_Validating;
            PreValidation.Validated += PreValidation_Validated;

            ErrorInfo = new ErrorInfo(this);

            PostValidation = new PostValidation(this);
            PostValidation.Validating += PostValidation_Validating;
            PostValidation.Validated += PostValidation_Validated;

            ParseInfo = new ParseInfo(this);
            ParseInfo.Parsing += ParseInfo_Parsing;
            ParseInfo.Parsed += ParseInfo_Parsed;
        }

        /// <summary>
        /// Replaces the view. The old view is disposed, and the old TextBox unhooked and disposed,
        /// before the new one is taken, so each TextBox gets the handlers below exactly once. Must
        /// run before any property that reads TextBox, the view or the internal text box.
        /// </summary>
        protected void InitilizeView(ITextBoxBaseView view)
        {
            (_view as IDisposable)?.Dispose();
            if (TextBox != null)
            {
                DisposeTextBox();
            }
            _view = view;
            // The view is also the element that the base control renders; the cast throws if the
            // view is not an Element.
            Element = (Element)_view;

            TextBox = _view.GetTextBox();
            // The view's TextBox must implement IInternalTextBox. Otherwise the as-cast yields
            // null and the SetHolder call throws a NullReferenceException.
            _internalTextBox = TextBox as IInternalTextBox;
            _internalTextBox.SetHolder(this);

            // Setup default style
            AcceptsReturn = false;
            Multiline = false;
            Placeholder = string.Empty;

            // Events
            TextBox.AcceptsTabChanged += TextBox_AcceptsTabChanged;
            TextBox.ModifiedChanged += TextBox_ModifiedChanged;
            TextBox.MultilineChanged += TextBox_MultilineChanged;
            TextBox.ReadOnlyChanged += TextBox_ReadOnlyChanged;
            TextBox.TextAlignChanged += TextBox_TextAlignChanged;
            TextBox.TextChanged += TextBox_TextChanged;
            TextBox.KeyDown += TextBox_KeyDown;
            TextBox.KeyPress += TextBox_KeyPress;
            TextBox.KeyUp += TextBox_KeyUp;
            TextBox.Validating += TextBox_Validating;
            TextBox.Validated += TextBox_Validated;
            TextBox.Click += TextBox_Click;
            TextBox.MouseDown += TextBox_MouseDown;
            TextBox.MouseUp += TextBox_MouseUp;
            TextBox.MouseWheel += TextBox_MouseWheel;
            TextBox.GotFocus += TextBox_GotFocus;
            TextBox.LostFocus += TextBox_LostFocus;
        }

        /// <summary>
        /// When disposing, unhooks and disposes the inner TextBox unless it is already disposed,
        /// then disposes the image service. On the finalizer path (disposing false) only the base
        /// cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!TextBox.IsDisposed)
                {
                    DisposeTextBox();
                }
                _imageService.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Removes exactly the handlers InitilizeView adds, then disposes the TextBox. When an
        /// event is added to one list it must be added to the other, or the old TextBox keeps
        /// calling into this control.
        /// </summary>
        private void DisposeTextBox()
        {
            TextBox.AcceptsTabChanged -= TextBox_AcceptsTabChanged;
            TextBox.ModifiedChanged -= TextBox_ModifiedChanged;
            TextBox.MultilineChanged -= TextBox_MultilineChanged;
            TextBox.ReadOnlyChanged -= TextBox_ReadOnlyChanged;
            TextBox.TextAlignChanged -= TextBox_TextAlignChanged;
            TextBox.TextChanged -= TextBox_TextChanged;
            TextBox.KeyDown -= TextBox_KeyDown;
            TextBox.KeyPress -= TextBox_KeyPress;
            TextBox.KeyUp -= TextBox_KeyUp;
            TextBox.Validating -= TextBox_Validating;
            TextBox.Validated -= TextBox_Validated;
            TextBox.Click -= TextBox_Click;
            TextBox.MouseDown -= TextBox_MouseDown;
            TextBox.MouseUp -= TextBox_MouseUp;
            TextBox.MouseWheel -= TextBox_MouseWheel;
            TextBox.GotFocus -= TextBox_GotFocus;
            TextBox.LostFocus -= TextBox_LostFocus;

            TextBox.Dispose();
        }

        /// <summary>
        /// Passes the icon resolved by the image service to the view, which draws it.
        /// </summary>
        private void ImageService_IconUpdated(object sender, IconChangedEventArgs e)
        {
            _view.Icon = e.Icon;
        }

        /// <summary>
        /// Repaints whenever the image service reports a visual change.
        /// </summary>
        private void ImageService_ControlInvalidated(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// These four forwarders raise the ParseInfo, PreValidation and PostValidation events as
        /// this control's events, with the same argument objects, so changes made by handlers reach
        /// the settings object.
        /// </summary>
        private void ParseInfo_Parsed(object sender, ParseEventArgs e)
        {
            OnParsed(e);
        }

        private void ParseInfo_Parsing(object sender, ParseEventArgs e)
        {
            OnParsing(e);
        }

        private void PostValidation_Validated(object sender, PostValidationEventArgs e)
        {
            OnPostValidated(e);
        }

        private void PostValidation_Validating(object sender, PostValidationEventArgs e)
        {
            OnPostValidating(e);
        }

        private void PreValidation_Validating(object sender, PreValidationEventArgs e)
        {
            OnPreValidating(e);
        }

        private void PreValidation_Validated(object sender, PreValidationEventArgs e)
        {
            OnPreValidated(e);
        }

        /// <summary>
        /// Re-checks enabled state when an item of a CurrencyManager changes, for example when rows
        /// arrive in a list that was empty.
        /// </summary>
        private void CurrencyManager_ItemChanged(object sender,  System.Windows.Forms.ItemChangedEventArgs e)
        {
            UpdateEnabled();
        }

        /// <summary>
        /// Managers that are not CurrencyManagers are watched through position changes instead.
        /// </summary>
        private void BindingManager_PositionChanged(object sender,  EventArgs e)
        {
            UpdateEnabled();
        }

        /// <summary>
        /// Keeps binding state in step with the Value binding. A removed binding first loses the
        /// manager handlers. If a Value binding remains and the change concerns it, or the element
        /// is null, source, member, enabled state and handlers are taken from it; in design mode
        /// DataType follows the bound field instead. With no Value binding left, the lock is
        /// released and the member cleared.
        /// </summary>
        private void DataBindings_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Handlers were attached outside design mode to ItemChanged or PositionChanged, split
            // the same way as in AttachDataBindingEventHandlers, so they are removed with the same
            // split.
            if (e.Action == CollectionChangeAction.Remove && e.Element is Binding)
            {
                var manager = ((Binding)e.Element).BindingManagerBase;
                if (!DesignMode && manager != null)
                {
                    var currency = manager as CurrencyManager;
                    if (currency != null)
                    {
                        currency.ItemChanged -= CurrencyManager_ItemChanged;
                    }
                    else
                    {
                        manager.PositionChanged -= BindingManager_PositionChanged;
                    }
                }
            }
            // The cached descriptor may describe the old binding, so it is dropped on every
            // change.
            _fieldDescriptor = null;
            var binding = DataBindings["Value"];
            if (binding != null)
            {
                // Changes to other bindings, such as one on Text, leave the Value binding's state
                // alone.
                if (e.Element != null && !e.Element.Equals(binding))
                {
                    return;
                }
                // In design mode the bound value is locked, so the Value setter ignores non-null
                // values.
                _valueIsLocked = DesignMode;
                _dataSource = binding.DataSource;
                _dataMember = binding.BindingMemberInfo.BindingMember;
                // UpdateEnabled also returns the binding manager; handlers and data type are only
                // updated when one exists.
                var manager = UpdateEnabled();
                if (manager != null)
                {
                    if (!DesignMode)
                    {
                        AttachDataBindingEventHandlers(manager);
                    }
                    else if (FieldDescriptor != null)
                    {
                        // In design mode DataType takes the field's property type. UpdateDataType
                        // clears Value and tries again if converting the current value fails.
                        UpdateDataType(FieldDescriptor.PropertyType);
                    }
                }
            }
            else
            {   // DataBindings collection has been changed, and Value binding has been removed
                _valueIsLocked = false;
                _dataMember = "";
            }
        }

        /// <summary>
        /// Like the forwarders below, these raise the inner TextBox's focus, click, mouse and key
        /// events as this control's own with the same arguments. Focus and key events go through
        /// this class's overrides, which add their own handling.
        /// </summary>
        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            OnLostFocus(e);
        }
        private void TextBox_GotFocus(object sender, EventArgs e)
        {
            OnGotFocus(e);
        }
        private void TextBox_Click(object sender, EventArgs e)
        {
            OnClick(e);
        }
        private void TextBox_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }
        private void TextBox_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }
        private void TextBox_MouseWheel(object sender, MouseEventArgs e)
        {
            OnMouseWheel(e);
        }
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }
        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }
        /// <summary>
        /// Goes through the OnTextChanged override, which also recomputes the character limit.
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }
        private void TextBox_TextAlignChanged(object sender, EventArgs e)
        {
            OnTextAlignChanged(e);
        }
        private void TextBox_ReadOnlyChanged(object sender, EventArgs e)
        {
            OnReadOnlyChanged(e);
        }
        private void TextBox_MultilineChanged(object sender, EventArgs e)
        {
            OnMultilineChanged(e);
        }
        private void TextBox_ModifiedChanged(object sender, EventArgs e)
        {
            OnModifiedChanged(e);
        }
        private void TextBox_AcceptsTabChanged(object sender, EventArgs e)
        {
            OnAcceptsTabChanged(e);
        }
        private void TextBox_Validated(object sender, EventArgs e)
        {
            OnValidated(e);
        }
        /// <summary>
        /// Passes the same CancelEventArgs on, so a Validating handler on this control that sets
        /// Cancel also cancels validation of the inner TextBox.
        /// </summary>
        private void TextBox_Validating(object sender, CancelEventArgs e)
        {
            OnValidating(e);
        }
        #region Text Properties

        #region ISupportInitialize

        /// <summary>
        /// Marks designer initialization. Until EndInit, Text is set without validation and
        /// PostValidation is told it is being initialized.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            _initialization = true;
        }

        /// <summary>
        /// Ends initialization. If a data source is set, validation is switched on for this control
        /// and for the inner TextBox, and the text is refreshed once from the final property
        /// values.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            _initialization = false;
            if (!Util.IsObjectDbNull(_dataSource))
            {
                CausesValidation = true;
                _internalTextBox.CausesValidation = true;
            }
   
            _internalTextBox.UpdateText();
        }
        #endregion

        /// <summary>
        /// Kept by the view, which aligns the text it draws.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.TextAlign", "Indicates how text is aligned in a C1TextBox control.")]
        [DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment TextAlign
        {
            get
            {
                return _view.HorizontalAlignment;
            }
            set
            {
                _view.HorizontalAlignment = value;
            }
        }

        /// <summary>
        /// Passed straight to the inner TextBox, like many simple properties and methods below;
        /// they keep no state of their own in this class.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.TextAlign", "Indicates which scroll bars should appear in a C1TextBox control.")]
        [DefaultValue(ScrollBars.None)]
        public ScrollBars ScrollBars
        {
            get
            {
                return TextBox.ScrollBars;
            }
            set
            {
                TextBox.ScrollBars = value;
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1TextBox.TextAlign", "The character used to mask characters of a password in a single-line C1TextBox control.")]
        [DefaultValue((char)0)]
        public char PasswordChar
        {
            get
            {
                return TextBox.PasswordChar;
            }
            set
            {
                TextBox.PasswordChar = value;
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1TextBox.CharacterCasing", "Indicates whether the C1TextBox control modifies the case of characters as they are typed.")]
        [DefaultValue(CharacterCasing.Normal)]
        public CharacterCasing CharacterCasing
        {
            get
            {
                return TextBox.CharacterCasing;
            }
            set
            {
                TextBox.CharacterCasing = value;
            }
        }

        [C1Description("C1TextBox.AutoCompleteCustomSource", "A custom StringCollection to use when the AutoCompleteSource property is set to CustomSource.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
        public virtual AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get
            {
                return TextBox.AutoCompleteCustomSource;
            }
            set
            {
                TextBox.AutoCompleteCustomSource = value;
            }
        }

        [C1Description("C1TextBox.AutoCompleteSource", "Specifyes the source of complete strings used for automatic completion.")]
        [DefaultValue(AutoCompleteSource.None)]
        public virtual AutoCompleteSource AutoCompleteSource
        {
            get
            {
                return TextBox.AutoCompleteSource;
            }
            set
            {
                TextBox.AutoCompleteSource = value;
            }
        }

        [C1Description("C1TextBox.AutoCompleteMode", "An option that controls how automatic completion works for the C1TextBox.")]
        [DefaultValue(AutoCompleteMode.None)]
        public virtual AutoCompleteMode AutoCompleteMode
        {
            get
            {
                return TextBox.AutoCompleteMode;
            }
            set
            {
                TextBox.AutoCompleteMode = value;
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1TextBox.UseSystemPasswordChar", "Indicates whether the text in the C1TextBox control should appear as the default password character.")]
        [DefaultValue(false)]
        public bool UseSystemPasswordChar
        {
            get
            {
                return TextBox.UseSystemPasswordChar;
            }
            set
            {
                TextBox.UseSystemPasswordChar = value;
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1TextBox.AcceptsReturn", "Indicates whether pressing ENTER in a multiline C1TextBox control creates a new line of text in the control or activates the default button for the form.")]
        [DefaultValue(false)]
        public bool AcceptsReturn
        {
            get
            {
                return TextBox.AcceptsReturn;
            }
            set
            {
                TextBox.AcceptsReturn = value;
            }
        }

        [C1Category("Property Changed")]
        [C1Description("C1TextBox.TextAlignChanged", "Occurs when the value of the TextAlign property changes.")]
        public event EventHandler TextAlignChanged;
        protected virtual void OnTextAlignChanged(EventArgs e)
        {
            TextAlignChanged?.Invoke(this, e);
        }

        #endregion

        /// <summary>
        /// Inserts the given text at the caret through the inner TextBox, in place of any
        /// selection.
        /// </summary>
        public void Paste(string text)
        {
            TextBox.Paste(text);
        }

        #region ITextBoxExtended methods
        /// <summary>
        /// Reads straight from the inner TextBox. During initialization or in design mode the value
        /// is written first, so the comparison that follows finds no difference and ValidateText is
        /// skipped. Otherwise changed text is written and then validated, which may turn it into a
        /// new Value.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1TextBox.Text", "The text associated with this control.")]
        [DefaultValue("")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
        [SettingsBindable(true)]
        public override string Text
        {
            get
            {
                return TextBox.Text;
            }
            set
            {
                if (_initialization || DesignMode)
                {
                    TextBox.Text = value;
                }
                if (TextBox.Text != value)
                {
                    TextBox.Text = value;
                    ValidateText();
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1TextBox.ShortcutsEnabled", "Indicates whether the defined shortcuts are enabled.")]
        [DefaultValue(true)]
        public bool ShortcutsEnabled
        {
            get
            {
                return TextBox.ShortcutsEnabled;
            }
            set
            {
                TextBox.ShortcutsEnabled = value;
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1TextBox.AcceptsTab", "Indicates whether pressing the TAB key in a multiline text box control types a TAB character in the control instead of moving the focus to the next control in the tab order.")]
        [DefaultValue(false)]
        public bool AcceptsTab
        {
            get
            {
                return TextBox.AcceptsTab;
            }
            set
            {
                TextBox.AcceptsTab = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanUndo
        {
            get
            {
                return TextBox.CanUndo;
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1TextBox.HideSelection", "Indicates whether the selected text in the text box control remains highlighted when the control loses focus.")]
        [DefaultValue(true)]
        public bool HideSelection
        {
            get
            {
                return TextBox.HideSelection;
            }
            set
            {
                TextBox.HideSelection = value;
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1TextBox.Lines", "The lines of text in a text box control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Editor("System.Windows.Forms.Design.StringArrayEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
        public string[] Lines
        {
            get
            {
                return TextBox.Lines;
            }
            set
            {
                TextBox.Lines = value;
            }
        }

        /// <summary>
        /// Negative values throw ArgumentOutOfRangeException, and zero is accepted. The inner limit
        /// is not set directly but recomputed by UpdateMaxChars, which takes MaxLengthUnit and the
        /// current text into account.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.MaxLength", "The maximum number of characters the user can type or paste into the text box control.")]
        [DefaultValue(32767)]
        public int MaxLength
        {
            get
            {
                return _maxLength;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("MaxLength");
                }
                _maxLength = value;
                UpdateMaxChars();
            }
        }

        /// <summary>
        /// Stored by the internal text box rather than in TextBox.Modified. The Value setter and
        /// UpdateValueWithCurrentText read and reset this flag.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Modified
        {
            get
            {
                return _internalTextBox.InternalModified;
            }
            set
            {
                _internalTextBox.InternalModified = value;
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1TextBox.Multiline", "Indicates whether this is a multiline C1TextBox control.")]
        [DefaultValue(false)]
        public bool Multiline
        {
            get
            {
                return TextBox.Multiline;
            }
            set
            {
                TextBox.Multiline = value;
            }
        }

        /// <summary>
        /// Kept by the view rather than the inner TextBox.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.Multiline", "Indicates whether text in the text box is read-only.")]
        [DefaultValue(false)]
        public virtual bool ReadOnly
        {
            get
            {
                return _view.ReadOnly;
            }
            set
            {
                _view.ReadOnly = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedText
        {
            get
            {
                return TextBox.SelectedText;
            }
            set
            {
                TextBox.SelectedText = value;
            }
        }

        [C1Category("Layout")]
        [C1Description("C1TextBox.PreferredHeight", "The preferred height for a text box.")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PreferredHeight
        {
            get
            {
                return TextBox.PreferredHeight;
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1TextBox.SelectionStart", "The starting point of text selected in the text box.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionStart
        {
            get
            {
                return TextBox.SelectionStart;
            }
            set
            {
                TextBox.SelectionStart = value;
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1TextBox.SelectionLength", "The number of characters selected in the text box.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionLength
        {
            get
            {
                return TextBox.SelectionLength;
            }
            set
            {
                TextBox.SelectionLength = value;
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1TextBox.WordWrap", "Indicates whether a multiline text box control automatically wraps words to the beginning of the next line when necessary.")]
        [DefaultValue(true)]
        public bool WordWrap
        {
            get
            {
                return TextBox.WordWrap;
            }
            set
            {
                TextBox.WordWrap = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TextLength
        {
            get
            {
                return TextBox.TextLength;
            }
        }

        [C1Category("Property Changed")]
        [C1Description("C1TextBox.HideSelectionChanged", "Occurs when the value of the HideSelection property changes.")]
        public event EventHandler HideSelectionChanged;
        protected virtual void OnHideSelectionChanged(EventArgs e)
        {
            HideSelectionChanged?.Invoke(this, e);
        }

        [C1Category("Property Changed")]
        [C1Description("C1TextBox.ModifiedChanged", "Occurs when the value of the Modified property changes.")]
        public event EventHandler ModifiedChanged;
        protected virtual void OnModifiedChanged(EventArgs e)
        {
            ModifiedChanged?.Invoke(this, e);
        }

        [C1Category("Property Changed")]
        [C1Description("C1TextBox.MultilineChanged", "Occurs when the value of the Multiline property changes.")]
        public event EventHandler MultilineChanged;
        protected virtual void OnMultilineChanged(EventArgs e)
        {
            MultilineChanged?.Invoke(this, e);
        }

        [C1Category("Property Changed")]
        [C1Description("C1TextBox.AcceptsTabChanged", "Occurs when the value of the AcceptsTab property changes.")]
        public event EventHandler AcceptsTabChanged;
        protected virtual void OnAcceptsTabChanged(EventArgs e)
        {
            AcceptsTabChanged?.Invoke(this, e);
        }

        [C1Category("Property Changed")]
        [C1Description("C1TextBox.ReadOnlyChanged", "Occurs when the value of the ReadOnly property changes.")]
        public event EventHandler ReadOnlyChanged;
        protected virtual void OnReadOnlyChanged(EventArgs e)
        {
            ReadOnlyChanged?.Invoke(this, e);
        }

        /// <summary>
        /// After TextChanged is raised, the character limit is recomputed, because in byte mode it
        /// depends on how many full-width characters the text now holds.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateMaxChars();
        }

        public void AppendText(string text)
        {
            TextBox.AppendText(text);
        }

        public void Clear()
        {
            TextBox.Clear();
        }

        public void ClearUndo()
        {
            TextBox.ClearUndo();
        }

        public void Copy()
        {
            TextBox.Copy();
        }

        public void Cut()
        {
            TextBox.Cut();
        }

        public void DeselectAll()
        {
            TextBox.DeselectAll();
        }

        public char GetCharFromPosition(Point pt)
        {
            return TextBox.GetCharFromPosition(pt);
        }

        public int GetCharIndexFromPosition(Point pt)
        {
            return TextBox.GetCharIndexFromPosition(pt);
        }

        public int GetFirstCharIndexFromLine(int lineNumber)
        {
            return TextBox.GetFirstCharIndexFromLine(lineNumber);
        }

        public int GetFirstCharIndexOfCurrentLine()
        {
            return TextBox.GetFirstCharIndexOfCurrentLine();
        }

        public int GetLineFromCharIndex(int index)
        {
            return TextBox.GetLineFromCharIndex(index);
        }

        public Point GetPositionFromCharIndex(int index)
        {
            return TextBox.GetPositionFromCharIndex(index);
        }

        public void Paste()
        {
            TextBox.Paste();
        }

        public void ScrollToCaret()
        {
            TextBox.ScrollToCaret();
        }

        public void Select(int start, int length)
        {
            TextBox.Select(start, length);
        }

        public void SelectAll()
        {
            TextBox.SelectAll();
        }

        public void Undo()
        {
            TextBox.Undo();
        }

        /// <summary>
        /// The inner TextBox taken from the view. It is null until InitilizeView runs and is
        /// replaced each time it runs.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.TextBox", "The TextBox control contained in this C1TextBox.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public TextBox TextBox { get; private set; }

        #endregion

        #region IBindableTextBox members

        [C1Category("Appearance")]
        [C1Description("C1TextBox.Placeholder", "The textual place holder, that is displayed by C1TextBox to prompt the user for information.")]
        [DefaultValue("")]
        public string Placeholder { get; set; }

        /// <summary>
        /// Without a data source the member is only stored. With one, the binding is rebuilt; if
        /// that throws, the previous member is bound again, so an invalid member leaves the earlier
        /// binding in place.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1TextBox.DataMember", "The member of the data source object to which the control is bound.")]
        [DefaultValue("")]
        [MergableProperty(false)]
        [Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
        public string DataMember
        {
            get
            {
                return _dataMember;
            }
            set
            {
                if (_dataSource == null)
                {
                    _dataMember = value;
                }
                else
                {
                    var oldDataMember = _dataMember;
                    try
                    {
                        SetDataBinding(_dataSource, value);
                    }
                    catch (Exception)
                    {
                        // restore
                        SetDataBinding(_dataSource, oldDataMember);
                    }
                }
            }
        }

        /// <summary>
        /// Assigning the current object does nothing. Otherwise the binding is rebuilt with the
        /// current member, and a null source clears the member. With an empty member no binding is
        /// created and the source is only stored until DataMember is set.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1TextBox.DataSource", "The data source object to which the control is bound.")]
        [DefaultValue(null)]
        [TypeConverter(typeof(DataSourceConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(false)]
        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                if (value == _dataSource)
                {
                    return;
                }
                SetDataBinding(value, _dataMember);
                if (value == null)
                {
                    _dataMember = "";
                }
            }
        }

        /// <summary>
        /// Converts the current Value, and in edit mode the value before editing, to the new type
        /// with CultureInfo; a failed conversion throws before _dataType changes. Switching to
        /// object keeps both values as they are. The type then goes to ErrorInfo and to a
        /// PostValidation item type, DataTypeChanged is raised, and the text is refreshed.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1TextBox.DataType", "The type of the Value property.")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(DataTypeConverter))]
        [DefaultValue(typeof(string))]
        public virtual Type DataType
        {
            get
            {
                return _dataType;
            }
            set
            {
                if (value == _dataType)
                {
                    return;
                }

                // object accepts any value, so nothing needs converting and the remembered values
                // are kept.
                if (!value.Equals(typeof(object)))
                {
                    if (!Util.IsObjectDbNull(_value))
                    {
                        _lastParsedText = null;
                        _value = ObjectEx.ChangeType(_value, value, CultureInfo);
                        _lastSetValue = _value;
                    }
                    if (_internalTextBox.EditMode && !Util.IsObjectDbNull(_internalTextBox.ValueBeforeEdit))
                    {
                        _internalTextBox.ValueBeforeEdit = ObjectEx.ChangeType(_internalTextBox.ValueBeforeEdit, value,
                            CultureInfo);
                    }
                    _lastValueBeforeNull = null;
                }
                ErrorInfo.SetDataType(value);
                _dataType = value;

                // int is validated as int; the other listed integer types (long, byte, short,
                // sbyte, ushort, uint) as long; float and double as double; string, object and Uri
                // as string; any other type, such as decimal or DateTime, as itself.
                if (value.Equals(typeof(int)))
                {
                    PostValidation.SetItemType(typeof(int), _initialization);
                }
                else if (value.Equals(typeof(int)) || value.Equals(typeof(long)) || value.Equals(typeof(byte)) ||
                    value.Equals(typeof(short)) || value.Equals(typeof(sbyte)) || value.Equals(typeof(ushort)) || value.Equals(typeof(uint)))
                {
                    PostValidation.SetItemType(typeof(long), _initialization);
                }
                else if (value.Equals(typeof(double)) || value.Equals(typeof(float)))
                {
                    PostValidation.SetItemType(typeof(double), _initialization);
                }
                else if (value.Equals(typeof(string)) || value.Equals(typeof(object)) || value.Equals(typeof(Uri)))
                {
                    PostValidation.SetItemType(typeof(string), _initialization);
                }
                else
                {
                    PostValidation.SetItemType(value, _initialization);
                }

                OnDataTypeChanged(EventArgs.Empty);
                _internalTextBox.UpdateText();
            }
        }
        [C1Category("Data")]
        [C1Description("C1TextBox.Value", "The current DataType representation of the visual information contained in the control.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Bindable(true)]
        [TypeConverter(typeof(MultitypeValueConverter))]
        [Localizable(true)]
        public virtual object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // A value counts as null when Util.IsObjectDbNull says so or, with EmptyAsNull,
                // when its string form is empty. For example, "" with EmptyAsNull true stores
                // DBNull.
                var isNull = Util.IsObjectDbNull(value) || EmptyAsNull && value.ToString().Length == 0;

                // A locked design-time binding can still clear the value but ignores all other
                // values.
                if (_valueIsLocked && !isNull)
                {
                    return;
                }

                var newVal = value;
                if (!isNull)
                {
                    // Non-null values are converted to DataType. A failed conversion throws out of
                    // the setter before any state changes.
                    newVal = ChangeType(value);
                }

                // isReallyChanged compares with the current value and decides whether ValueChanged
                // is raised. The condition below compares with the last set value and decides
                // whether the display is rebuilt.
                var isReallyChanged = Util.IsReallyChanged(_value, newVal);
                var b = Util.IsObjectDbNull(_lastSetValue);
                // Taken when nullness differs from the last set value, or when the new value is
                // another reference or has a different string form. A boxed 5 assigned again is a
                // new reference, so the text is rebuilt, while whether ValueChanged fires still
                // depends on isReallyChanged.
                if (isNull ^ b || (!isNull && (newVal != _lastSetValue || !newVal.ToString().Equals(_lastSetValue.ToString()))))
                {
                    if (!isNull)
                    {
                        _value = newVal;
                    }
                    else
                    {
                        // Before clearing, the last non-null value is remembered: in edit mode the
                        // value the edit began with, otherwise the current value.
                        if (_internalTextBox.EditMode)
                        {
                            if (!Util.IsObjectDbNull(_internalTextBox.ValueBeforeEdit))
                            {
                                _lastValueBeforeNull = _internalTextBox.ValueBeforeEdit;
                            }
                        }
                        else if (!Util.IsObjectDbNull(_value))
                        {
                            _lastValueBeforeNull = _value;
                        }
                        _value = DBNull.Value;
                    }
                    _lastSetValue = _value;

                    // In edit mode editing is stopped and started again so the editor reloads from
                    // the new value; otherwise the displayed text is rebuilt. In both cases
                    // ValueChanged is raised only after that reload.
                    if (_internalTextBox.EditMode)
                    {
                        _internalTextBox.StopEditing();
                        _internalTextBox.StartEditing(true, true);
                        if (isReallyChanged)
                        {
                            OnValueChanged(EventArgs.Empty);
                        }
                    }
                    else
                    {
                        if (!isReallyChanged)
                        {
                            // When the value has not really changed, the dirty flag is cleared
                            // because the text now shows the stored value.
                            Modified = false;
                        }
                        _internalTextBox.UpdateText();
                        if (isReallyChanged)
                        {
                            OnValueChanged(EventArgs.Empty);
                        }
                    }
                    // Records the base class's Text, not this class's override that reads the
                    // inner TextBox, as the last parsed text.
                    _lastParsedText = base.Text;
                }
                else if (Modified)
                {
                    // Update the bound value
                    _value = value;
                    // The value equals the last set one but the text was edited: the given value
                    // has been stored unconverted, and the editor or display is reloaded from it
                    // so that the typed text is replaced.
                    if (_internalTextBox.EditMode)
                    {
                        _internalTextBox.StopEditing();
                        _internalTextBox.StartEditing(true, true);
                    }
                    else
                    {
                        _internalTextBox.UpdateText();
                    }
                    if (isReallyChanged)
                    {
                        OnValueChanged(EventArgs.Empty);
                    }
                    _lastParsedText = base.Text;

                    // back to not modified
                    if (!isReallyChanged)
                    {
                        Modified = false;
                    }
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CultureInfo CultureInfo
        {
            // At design time this always returns the current culture; at run time it returns the
            // assigned culture.
            get
            {
                return DesignMode ? CultureInfo.CurrentCulture : _cultureInfo;
            }
            set
            {
                // Null throws ArgumentNullException; a valid culture refreshes the text.
                if (value == null)
                {
                    throw new ArgumentNullException("cultureInfo");
                }
                _cultureInfo = value;
                _internalTextBox.UpdateText();
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1TextBox.MarkEmpty", "Indicates need draws a red dotted line if Value is empty or not.")]
        [DefaultValue(false)]
        public bool MarkEmpty
        {
            get
            {
                // Kept by the view, which draws the empty-value mark.
                return _view.MarkEmpty;
            }
            set
            {
                _view.MarkEmpty = value;
            }
        }

        /// <summary>
        /// Read by UpdateSelection when text is present. Serialization and reset compare against
        /// DefaultInitialSelection, which derived classes may override, rather than against a fixed
        /// DefaultValue.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.InitialSelection", "The selection position when a control receives input focus.")]
        [DefaultValue(Input.InitialSelection.SelectAll)]
        public InitialSelection InitialSelection { get; set; }

        /// <summary>
        /// The designer finds this and ResetInitialSelection by the ShouldSerialize/Reset naming
        /// convention.
        /// </summary>
        protected bool ShouldSerializeInitialSelection()
        {
            return InitialSelection != DefaultInitialSelection;
        }

        protected void ResetInitialSelection()
        {
            InitialSelection = DefaultInitialSelection;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual InitialSelection DefaultInitialSelection
        {
            get
            {
                return C1.Win.Input.InitialSelection.SelectAll;
            }
        }

        /// <summary>
        /// Changing it re-checks enabled state at once only when the control is visible at run
        /// time; otherwise OnVisibleChanged does this when the control is shown.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.DisableOnNoData", "Indicates whether the text box should be disabled when it is bound to an empty data source, i.e. CurrencyManager.Count = 0.")]
        [DefaultValue(true)]
        public bool DisableOnNoData
        {
            get { return _disableOnNoData; }
            set
            {
                if (_disableOnNoData != value)
                {
                    _disableOnNoData = value;
                    if (Visible && !DesignMode)
                    {
                        UpdateEnabled();
                    }
                }
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1TextBox.VerticalAlign", "Specifies the vertical alignment of the content in the control.")]
        [DefaultValue(VerticalAlignment.Top)]
        public VerticalAlignment VerticalAlign
        {
            get
            {
                return _view.VerticalAlignment;
            }
            set
            {
                // VerticalAlignChanged is raised only on a real change; assigning the same value
                // does nothing.
                if (_view.VerticalAlignment != value)
                {
                    _view.VerticalAlignment = value;
                    OnVerticalAlignChanged(EventArgs.Empty);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(ValueChangedBehavior.Default)]
        public ValueChangedBehavior ValueChangedBehavior { get; set; }

        /// <summary>
        /// Read by ProcessKeyDown to decide whether Left or Right at the edge of the text moves
        /// focus out of the control.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.ExitOnLeftRightKey", "Defines whether the focus automatically moves to the previous or next control.")]
        [DefaultValue(ExitOnLeftRightKey.None)]
        public ExitOnLeftRightKey ExitOnLeftRightKey { get; set; }

        [C1Category("Format")]
        [C1Description("C1TextBox.TrimStart", "Indicates whether leading spaces are removed.")]
        [DefaultValue(false)]
        public bool TrimStart
        {
            get
            {
                return _trimStart;
            }
            set
            {
                _trimStart = value;
                _internalTextBox.UpdateText();
            }
        }

        [C1Category("Format")]
        [C1Description("C1TextBox.TrimEnd", "Indicates whether trailing spaces are removed.")]
        [DefaultValue(true)]
        public bool TrimEnd
        {
            get
            {
                return _trimEnd;
            }
            set
            {
                _trimEnd = value;
                _internalTextBox.UpdateText();
            }
        }

        /// <summary>
        /// Changing the unit recomputes the inner character limit right away.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.MaxLengthUnit", "Determines the unit for counting for the MaxLength property.")]
        [DefaultValue(LengthUnit.Char)]
        public LengthUnit MaxLengthUnit
        {
            get
            {
                return _lengthUnit;
            }
            set
            {
                _lengthUnit = value;
                UpdateMaxChars();
            }
        }

        /// <summary>
        /// Write-only path through which UpdateMaxChars sets the inner TextBox limit.
        /// </summary>
        internal int MaxLengthChars
        {
            set => TextBox.MaxLength = value;
        }

        /// <summary>
        /// 0 means no limit; IsMaxLineReached checks it when Enter is typed.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.MaxLineCount", "The maximum number of lines.")]
        [DefaultValue(0)]
        public int MaxLineCount { get; set; }

        [C1Category("Behavior")]
        [C1Description("C1TextBox.CaseSensitive", "Indicates whether string comparisons are case-sensitive.")]
        [DefaultValue(false)]
        public bool CaseSensitive { get; set; }

        /// <summary>
        /// Created once in the constructor with this control as holder and never replaced; only its
        /// contents are serialized, under ShouldSerializePreValidation.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1TextBox.PreValidation", "The validation rules applied before parsing, that is, before converting the string entered by the user to the DataType (raw string validation).")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Localizable(true)]
        public PreValidation PreValidation { get; }

        protected bool ShouldSerializePreValidation()
        {
            return ObjectEx.IsSerialized(PreValidation);
        }

        protected void ResetPreValidation()
        {
            PreValidation.Reset();
        }

        /// <summary>
        /// Configured error settings. Validation works on clones of it, so messages set during one
        /// check do not change this object.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.ErrorInfo", "The settings affecting error handling in the control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ErrorInfo ErrorInfo { get; }

        protected bool ShouldSerializeErrorInfo()
        {
            return ObjectEx.IsSerialized(ErrorInfo);
        }

        protected void ResetErrorInfo()
        {
            ErrorInfo.Reset();
        }

        /// <summary>
        /// Created once in the constructor; DataType sets its item type through SetItemType.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1TextBox.PostValidation", "The validation rules applied after parsing, that is, after converting the string entered by the user to the DataType (typed validation).")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Localizable(true)]
        public PostValidation PostValidation { get; }

        protected bool ShouldSerializePostValidation()
        {
            return ObjectEx.IsSerialized(PostValidation);
        }

        protected void ResetPostValidation()
        {
            PostValidation.Reset();
        }

        /// <summary>
        /// Created once in the constructor. ParseContent reads its EmptyAsNull, null-text test and
        /// parser, separately from this control's own EmptyAsNull.
        /// </summary>
        [C1Category("Format")]
        [C1Description("C1TextBox.ParseInfo", "The settings affecting parsing, that is, converting the string entered by the user to the data type.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ParseInfo ParseInfo { get; }

        protected bool ShouldSerializeParseInfo()
        {
            return ObjectEx.IsSerialized(ParseInfo);
        }

        protected void ResetParseInfo()
        {
            ParseInfo.Reset();
        }

        [C1Category("Format")]
        [C1Description("C1TextBox.FormatType", "The enumeration value determining the formatting method, including standard .NET format specifiers, custom and programmatic formatting.")]
        [DefaultValue(Input.FormatType.DefaultFormat)]
        [TypeConverter(typeof(FormatTypeConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public FormatType FormatType
        {
            get
            {
                return _formatType;
            }
            set
            {
                // Each format setter stores its value and refreshes the displayed text.
                _formatType = value;
                _internalTextBox.UpdateText();
            }
        }

        [C1Category("Format")]
        [C1Description("C1TextBox.CustomFormat", "Custom format specifier used if FormatType property is C1.Win.Input.FormatTypes.CustomFormat.")]
        [DefaultValue("")]
        public string CustomFormat
        {
            get
            {
                return _customFormat;
            }
            set
            {
                _customFormat = value ?? "";
                _internalTextBox.UpdateText();
            }
        }

        [C1Category("Format")]
        [C1Description("C1TextBox.NullText", "The string representing a DbNull value.")]
        [DefaultValue("")]
        public string NullText
        {
            get
            {
                return _nullText;
            }
            set
            {
                _nullText = value ?? "";
                _internalTextBox.UpdateText();
            }
        }

        /// <summary>
        /// Read by the Value setter. ParseContent uses ParseInfo.EmptyAsNull instead, so the two
        /// are set separately.
        /// </summary>
        [C1Category("Format")]
        [C1Description("C1TextBox.EmptyAsNull", "Indicates whether empty strings are interpreted as null values (System.DbNull).")]
        [DefaultValue(false)]
        public bool EmptyAsNull { get; set; }

        #endregion

        #region IImageControl members

        /// <summary>
        /// All image properties live in the image service, which resolves them into the single icon
        /// the view shows.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1ButtonBase.Icon", "The C1Icon that is displayed on a C1TextBox control.")]
        [DefaultValue(null)]
        public C1Icon Icon
        {
            get
            {
                return _imageService.Icon;
            }
            set
            {
                _imageService.Icon = value;
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1ButtonBase.Image", "The image that is displayed on a C1TextBox control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Image
        {
            get
            {
                return _imageService.Image;
            }
            set
            {
                _imageService.Image = value;
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1ButtonBase.Image", "The image list index value of the image displayed on the C1TextBox control.")]
        [TypeConverter(typeof(ImageIndexConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ImageIndex
        {
            get
            {
                return _imageService.ImageIndex;
            }
            set
            {
                _imageService.ImageIndex = value;
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1ButtonBase.ImageKey", "The key accessor for the image in the ImageList property.")]
        [TypeConverter(typeof(ImageKeyConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ImageKey
        {
            get
            {
                return _imageService.ImageKey;
            }
            set
            {
                _imageService.ImageKey = value;
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1ButtonBase.ImageList", "The ImageList that contains the Imagedisplayed on a C1TextBox control.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ImageList ImageList
        {
            get
            {
                return _imageService.ImageList;
            }
            set
            {
                _imageService.ImageList = value;
            }
        }
        #endregion

        #region IValidation and IInternalTextBox methods

        /// <summary>
        /// Delegates to the internal text box, which decides how the current text is checked and
        /// committed.
        /// </summary>
        public void ValidateText()
        {
            _internalTextBox.ValidateText();
        }

        /// <summary>
        /// Parses the current text and commits it to Value, returning false when validation rejects
        /// it. A DataSourceException from the Value setter becomes a DataSourceError and goes back
        /// through CheckValidationResult, which may give a replacement value for another pass or
        /// stop with false. Editing is stopped around the assignment and restarted after a
        /// successful commit.
        /// </summary>
        public bool UpdateValueWithCurrentText()
        {
            object parsedValue;
            // A clone is used so that messages written during this call leave the configured
            // ErrorInfo unchanged.
            var errorInfo = ErrorInfo.Clone();
            var reason = ParseContent(out parsedValue, errorInfo);
            object vBeforeNull;
            bool wasInEditMode;
            while (true)
            {
                if (!CheckValidationResult(reason, ref parsedValue, errorInfo))
                {
                    return false;
                }
                // vBeforeNull is what _lastValueBeforeNull should become after editing restarts:
                // the pre-edit value when the text was cleared to null, otherwise the value
                // already remembered.
                vBeforeNull = null;
                wasInEditMode = _internalTextBox.EditMode;
                if (wasInEditMode)
                {
                    if (Util.IsObjectDbNull(parsedValue) && !Util.IsObjectDbNull(_internalTextBox.ValueBeforeEdit))
                    {
                        vBeforeNull = _internalTextBox.ValueBeforeEdit;
                    }
                    else
                    {
                        vBeforeNull = _lastValueBeforeNull;
                    }
                    _internalTextBox.StopEditing();
                }
                try
                {
                    // Assigning only on a difference avoids needless reloads; static object.Equals
                    // treats two DBNull.Value references as equal.
                    if (!Equals(Value, parsedValue))
                    {
                        Value = parsedValue;
                    }
                    break; // quit loop after successful set
                }
                catch (DataSourceException ex)
                {
                    // The failed assignment left editing stopped, so editing is restarted and the
                    // text marked modified before the error is reported on the next pass.
                    if (wasInEditMode)
                    {
                        _lastValueBeforeNull = vBeforeNull;
                        _internalTextBox.StartEditing(true, true);
                        Modified = true;
                    }
                    // The next pass reports the offending value as a data source error. A message
                    // configured in ErrorInfo takes precedence over the exception's own message.
                    reason = ErrorReason.DataSourceError;
                    parsedValue = ex.Value;
                    errorInfo = ErrorInfo.Clone();
                    if (string.IsNullOrEmpty(errorInfo.ErrorMessage))
                    {
                        errorInfo.ErrorMessage = ex.Message;
                    }
                    errorInfo.InnerException = ex.InnerException;
                }
            }
            if (wasInEditMode)
            {
                _lastValueBeforeNull = vBeforeNull;
                // Editing resumes after a successful commit; the first argument is true only when
                // the text is no longer marked modified.
                _internalTextBox.StartEditing(!Modified, false);
            }
            return true;
        }

        /// <summary>
        /// Reports a result and decides what happens next. Success clears the error provider and
        /// returns true. A failure gets a default message, raises ValidationError, may beep, set
        /// the provider and show a box, then follows ErrorAction: None returns false,
        /// ThrowException throws, and the other actions replace the value. The replacement goes
        /// back in parsedValue with true when not editing or focus may leave; otherwise it is
        /// assigned here and false returned.
        /// </summary>
        public bool CheckValidationResult(ErrorReason reason, ref object parsedValue, ErrorInfo errorInfo)
        {
            ErrorProviderWrapper errWrapper;

            // Error state is cleared first and set again only when an error provider displays the
            // message.
            _internalTextBox.ErrorState = false;
            errWrapper = errorInfo.ErrorProviderWrapper;
            if (reason == ErrorReason.None)
            {
                // Successful
                if (errWrapper.Assigned)
                {
                    errWrapper.SetError(this, string.Empty);
                }
                return true;
            }

            if (errorInfo == null)
            {
                errorInfo = ErrorInfo.Clone();
            }
            // The default message puts the reason's enum name into the localized template, for
            // example ParsingError.
            if (string.IsNullOrEmpty(errorInfo.ErrorMessage))
            {
                errorInfo.ErrorMessage = string.Format(CultureInfo.CurrentCulture,
                    Strings.MiscStrings.ErrValidationError, reason);
            }
            
            var e = new ValidationErrorEventArgs(reason, Text, parsedValue, errorInfo);
            OnValidationError(e);

            // The beep is followed by a 200 ms sleep on the calling thread.
            if (errorInfo.BeepOnError)
            {
                // Generic MessageBeep is out end dated, but it calls means to produce
                // other sounds, so just call it with different param value to get "default" beep.
                Win32.MessageBeep(-1);
                Thread.Sleep(200);
            }

            if (errWrapper.Assigned)
            {
                errWrapper.SetError(this, errorInfo.ErrorMessage);
                _internalTextBox.ErrorState = true;
            }

            // The message box is modal and blocks until dismissed; an empty caption falls back to
            // the localized default.
            if (errorInfo.ShowErrorMessage)
            {
                var caption = errorInfo.ErrorMessageCaption;
                if (caption.Length == 0)
                {
                    caption = Strings.MiscStrings.ErrValidatonErrorCaption;
                }
                MessageBox.Show(errorInfo.ErrorMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            if (errorInfo.ErrorAction == ErrorAction.None)
            {
                return false;
            }

            if (errorInfo.ErrorAction == ErrorAction.ThrowException)
            {
                throw new ValidationException(this, e.Reason, e.Text, e.Value, errorInfo.ErrorMessage, errorInfo.InnerException);
            }

            // When not editing, or when errors may leave focus, the caller receives the
            // replacement through parsedValue and commits it itself.
            if (!_internalTextBox.EditMode || errorInfo.CanLoseFocus)
            {
                parsedValue = (errorInfo.ErrorAction == ErrorAction.SetValueOnError)
                    ? errorInfo.ValueOnError : _internalTextBox.ValueBeforeEdit;
                return true;
            }

            // Focus must stay: the replacement is assigned here, which restarts editing, so
            // ValueBeforeEdit is saved and put back to keep the original pre-edit value. All text
            // is then selected for correction.
            var tmpVbE = _internalTextBox.ValueBeforeEdit;
            Value = (errorInfo.ErrorAction == ErrorAction.SetValueOnError)
                ? errorInfo.ValueOnError : _internalTextBox.ValueBeforeEdit;
            _internalTextBox.ValueBeforeEdit = tmpVbE;
            Select(0, Text.Length);
            return false;
        }

        public ErrorReason ParseContent(out object parsedValue, ErrorInfo errorInfo)
        {
            return ParseContent(Text, out parsedValue, errorInfo);
        }

        /// <summary>
        /// Converts text to a DataType value stage by stage and returns the first failing
        /// ErrorReason, writing each stage's message into errorInfo first so that a failure reports
        /// it. Empty text under ParseInfo.EmptyAsNull, or text that ParseInfo treats as null, gives
        /// DBNull without pre-validation or parsing. Post-validation runs on every result, DBNull
        /// included. With raiseEvents false both validations are skipped and only parsing runs.
        /// </summary>
        internal virtual ErrorReason ParseContent(string text, out object parsedValue, ErrorInfo errorInfo, bool raiseEvents = true)
        {
            // Parsing a disposed control throws ObjectDisposedException rather than touching
            // released parts.
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            parsedValue = null;
            var tEmpty = string.IsNullOrEmpty(text);
            var emptyAsNull = ParseInfo.EmptyAsNull;
            var nullAsEmpty = false;
            // With ParseInfo.EmptyAsNull and either trim flag set, whitespace-only text also
            // counts as empty; for example "   " with TrimEnd on gives DBNull. The test uses
            // TrimEnd for both flags.
            if ((tEmpty || (emptyAsNull && (TrimStart || TrimEnd) && (text.TrimEnd().Length == 0))) && (emptyAsNull | nullAsEmpty))
            {
                parsedValue = emptyAsNull ? DBNull.Value : _internalTextBox.ValueBeforeEdit;
            }
            else if (ParseInfo.IsTextDbNull(text, CultureInfo))
            {
                parsedValue = DBNull.Value;
            }
            else
            {
                errorInfo.ErrorMessage = PreValidation.ErrorMessage;
                if (raiseEvents && !PreValidation.Validate(text, errorInfo))
                {
                    return ErrorReason.PreValidationError;
                }

                errorInfo.ErrorMessage = ParseInfo.ErrorMessage;
                try
                {
                    // For DateTime with a custom parse format, the parser receives the base
                    // class's Text rather than the text passed in.
                    if (_dataType.Equals(typeof(DateTime)) && (ParseInfo.FormatType == C1.Win.Input.FormatType.CustomFormat))
                    {
                        text = base.Text;
                    }
                    if (!ParseInfo.Parse(text, _dataType, out parsedValue, errorInfo))
                    {
                        return ErrorReason.ParsingError;
                    }
                }
                catch (Exception ex)
                {
                    errorInfo.ErrorMessage = errorInfo.ErrorMessage + " (" + ex.Message + ")";
                    return ErrorReason.ParsingError;
                }
            }

            errorInfo.ErrorMessage = PostValidation.ErrorMessage;
            if (raiseEvents && !PostValidation.Validate(parsedValue, errorInfo))
            {
                return ErrorReason.PostValidationError;
            }
            return ErrorReason.None;
        }

        #endregion

        #region events
        [C1Category("Property Changed")]
        [C1Description("C1TextBox.VerticalAlignChanged", "Occurs when the value of the HiVerticalAligndeSelection property changes.")]
        public event EventHandler VerticalAlignChanged;
        protected virtual void OnVerticalAlignChanged(EventArgs e)
        {
            VerticalAlignChanged?.Invoke(this, e);
        }

        [C1Category("Property Changed")]
        [C1Description("C1TextBox.DataTypeChanged", "Occurs when the value of the DataType property changes.")]
        public event EventHandler DataTypeChanged;
        protected virtual void OnDataTypeChanged(EventArgs e)
        {
            DataTypeChanged?.Invoke(this, e);
        }

        [C1Category("Property Changed")]
        [C1Description("C1TextBox.ValueChanged", "Occurs when the value of the Value property changes.")]
        public event EventHandler ValueChanged;
        /// <summary>
        /// The request is recorded first so that a suspended call is not lost: ResumeValueChanged
        /// raises it later. While a handler runs, further calls do not raise a nested ValueChanged.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            _valueChangeFired = true;
            if (!_inValueChanged && !_valueChangeSuspended)
            {
                _inValueChanged = true;
                ValueChanged?.Invoke(this, e);
                _inValueChanged = false;
            }
        }

        [C1Category("Data")]
        [C1Description("C1TextBox.PreValidating", "Occurs when programmatic input string validating.")]
        public event EventHandler<PreValidationEventArgs> PreValidating;
        protected virtual void OnPreValidating(PreValidationEventArgs e)
        {
            PreValidating?.Invoke(this, e);
        }

        [C1Category("Data")]
        [C1Description("C1TextBox.PreValidated", "Occurs after the input string value has been validated.")]
        public event EventHandler<PreValidationEventArgs> PreValidated;
        protected virtual void OnPreValidated(PreValidationEventArgs e)
        {
            PreValidated?.Invoke(this, e);
        }

        [C1Category("Data")]
        [C1Description("C1TextBox.PostValidating", "Occurs when programmatic typed value validating.")]
        public event EventHandler<PostValidationEventArgs> PostValidating;
        protected virtual void OnPostValidating(PostValidationEventArgs e)
        {
            PostValidating?.Invoke(this, e);
        }

        [C1Category("Data")]
        [C1Description("C1TextBox.PostValidated", "Occurs after the typed value has been validated.")]
        public event EventHandler<PostValidationEventArgs> PostValidated;
        protected virtual void OnPostValidated(PostValidationEventArgs e)
        {
            PostValidated?.Invoke(this, e);
        }

        [C1Category("Data")]
        [C1Description("C1TextBox.ValidationError", "Occurs when parsing or validating the input string fails.")]
        public event EventHandler<ValidationErrorEventArgs> ValidationError;
        protected virtual void OnValidationError(ValidationErrorEventArgs e)
        {
            ValidationError?.Invoke(this, e);
        }

        [C1Category("Format")]
        [C1Description("C1TextBox.Parsing", "Occurs when the input string is parsed programmatically.")]
        public event EventHandler<ParseEventArgs> Parsing;
        protected virtual void OnParsing(ParseEventArgs e)
        {
            Parsing?.Invoke(this, e);
        }

        [C1Category("Format")]
        [C1Description("C1TextBox.Parsed", "Occurs after the input string value has been converted to the DataType.")]
        public event EventHandler<ParseEventArgs> Parsed;
        protected virtual void OnParsed(ParseEventArgs e)
        {
            Parsed?.Invoke(this, e);
        }

        #endregion

        /// <summary>
        /// The holder interfaces let the settings objects read the configured error message and
        /// request a text refresh when their settings change.
        /// </summary>
        string IPreValidationHolder.GetErrorMessage()
        {
            return ErrorInfo.ErrorMessage;
        }

        void IPreValidationHolder.Update()
        {
            _internalTextBox.UpdateText();
        }

        string IPostValidationHolder.GetErrorMessage()
        {
            return ErrorInfo.ErrorMessage;
        }

        TypeRestriction IParseInfoHolder.GetTypeRestriction()
        {
            // Parsing places no restriction on DataType for this control.
            return TypeRestriction.AnyType;
        }

        string IParseInfoHolder.GetErrorMessage()
        {
            return ErrorInfo.ErrorMessage;
        }

        void IParseInfoHolder.Update()
        {
            _internalTextBox.UpdateText();
        }

        bool ITextBoxHolder.Initialization
        {
            get { return _initialization; }
        }

        /// <summary>
        /// Forwards to the overridable members, so derived classes change the behavior without
        /// reimplementing the interface.
        /// </summary>
        bool ITextBoxHolder.ShouldHandleEscape()
        {
            return ShouldHandleEscape();
        }

        void ITextBoxHolder.UpdateSelection()
        {
            UpdateSelection();
        }

        /// <summary>
        /// Gives the internal text box the stored value directly, as the Value getter would.
        /// </summary>
        object ITextBoxHolder.GetInnerValue()
        {
            return _value;
        }

        /// <summary>
        /// Maps the interface's Click event onto this control's Click, which the inner TextBox's
        /// clicks are forwarded to.
        /// </summary>
        event EventHandler ITextBoxBase.Click
        {
            add { Click += value; }
            remove { Click -= value; }
        }

        #region Overrides

        internal override void ApplyStyle()
        {
            // The view applies the provider's current theme itself.
            _view.ApplyStyle(ThemeProvider.CurrentTheme);
        }

        /// <summary>
        /// Raises KeyDown first, so a handler that marks the key handled stops the exit-on-arrow
        /// behavior in ProcessKeyDown.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!IsDisposed)
            {
                base.OnKeyDown(e);
                ProcessKeyDown(e);
            }
        }

        /// <summary>
        /// Enter is swallowed once MaxLineCount lines exist. ValueChanged is held back for the
        /// whole key press and raised at most once afterwards. Enter (except Shift+Enter in a
        /// multiline box), Escape and Tab that nothing handled are marked handled, so the inner
        /// TextBox does not process them.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            if (e.KeyChar == '\r' && IsMaxLineReached())
            {
                e.Handled = true;
                return;
            }

            if (e.Handled) return;

            SuspendValueChanged();
            try
            {
                // IsDisposed is checked before each step because a KeyPress handler can dispose
                // the control.
                if (!IsDisposed)
                {
                    base.OnKeyPress(e);
                }
                if (!IsDisposed)
                {
                    ProcessKeyPress(e);
                }
                if (!e.Handled
                    && ((!Multiline || ModifierKeys != Keys.Shift) && e.KeyChar == '\r'
                    || e.KeyChar == '\x1B' || e.KeyChar == '\t'))
                {
                    e.Handled = true;
                }
            }
            finally
            {
                ResumeValueChanged();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool Focused
        {
            // Also true while only the inner TextBox has focus, since that is where typing goes.
            get { return base.Focused || TextBox != null && TextBox.Focused; }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // The base GotFocus is raised only if Focused is false at this point; either way focus
            // is then passed to the inner TextBox.
            if (!Focused)
            {
                base.OnGotFocus(e);
            }
            TextBox.Focus();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // LostFocus is not raised while focus has only moved into the inner TextBox.
            if (!TextBox.Focused)
            {
                base.OnLostFocus(e);
            }
        }

        protected override void OnTabIndexChanged(EventArgs e)
        {
            base.OnTabIndexChanged(e);
        }

        /// <summary>
        /// Becoming visible at run time re-checks enabled state and attaches the manager handlers;
        /// these are removed before being added, so repeated showing does not stack them.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible || DesignMode)
            {
                return;
            }

            var manager = UpdateEnabled();
            if (manager != null)
            {
                AttachDataBindingEventHandlers(manager);
            }
        }

        /// <summary>
        /// Places the caret or selection on entry according to InitialSelection, mirrored for
        /// right-to-left: CaretAtStart with RightToLeft.Yes puts the caret at Text.Length. Empty
        /// text changes nothing, and multiline boxes scroll to the caret.
        /// </summary>
        protected virtual void UpdateSelection()
        {
            if (string.IsNullOrEmpty(Text))
            {
                return;
            }

            switch (InitialSelection)
            {
                case C1.Win.Input.InitialSelection.SelectAll:
                {
                    SelectAll();
                    break;
                }
                case C1.Win.Input.InitialSelection.CaretAtStart:
                {
                    if (RightToLeft != RightToLeft.Yes)
                    {
                        Select(0, 0);
                    }
                    else
                    {
                        Select(Text.Length, 0);
                    }
                    break;
                }
                case C1.Win.Input.InitialSelection.CaretAtEnd:
                {
                    if (RightToLeft != RightToLeft.Yes)
                    {
                        Select(Text.Length, 0);
                    }
                    else
                    {
                        Select(0, 0);
                    }
                    break;
                }
            }
            if (Multiline)
            {
                ScrollToCaret();
            }
        }

        protected virtual void ProcessKeyDown(KeyEventArgs e)
        {
            if (e.Handled || IsDisposed)
            {
                return;
            }

            // Left leaves backward only with the caret at 0 and nothing selected, when the setting
            // is Left or Both. Right leaves forward with the caret at the end, when the setting is
            // Right or Both; for text "abc" that is SelectionStart 3.
            if (e.KeyCode == Keys.Left && SelectionStart == 0 && SelectionLength == 0 &&
                (ExitOnLeftRightKey == ExitOnLeftRightKey.Both || ExitOnLeftRightKey == ExitOnLeftRightKey.Left))
            {
                TabToNextControl(false, false);
                e.Handled = true;
                return;
            }

            if (e.KeyCode == Keys.Right && SelectionStart == Text.Length &&
                (ExitOnLeftRightKey == ExitOnLeftRightKey.Both || ExitOnLeftRightKey == ExitOnLeftRightKey.Right))
            {
                TabToNextControl(true, false);
                e.Handled = true;
                return;
            }
        }

        protected virtual void ProcessKeyPress(KeyPressEventArgs e)
        {
            // In byte mode a double-byte character is refused when exactly one byte of MaxLength
            // is left, for example MaxLength 10 with 9 bytes of text.
            if (MaxLengthUnit == LengthUnit.Byte && MaxLength - JpnHelper.GetByteLength(Text) == 1 && JpnHelper.IsDBCS(e.KeyChar))
            {
                e.Handled = true;
            }

            if (e.Handled) return;
            var key = e.KeyChar;
            switch (key)
            {
                // Ctrl+A arrives as character 1 and selects all. Escape is consumed here so the
                // inner box does not act on it.
                case (char)1:
                    SelectAll();
                    e.Handled = true;
                    break;
                case (char)Keys.Escape:
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Returns true here; derived classes override it, and the internal text box asks through
        /// ITextBoxHolder.
        /// </summary>
        protected virtual bool ShouldHandleEscape()
        {
            return true;
        }
        #endregion overrides

        #region private and internal methods
        /// <summary>
        /// If converting the current value to the new type throws, Value is cleared to DBNull and
        /// the type is set again, this time without converting Value.
        /// </summary>
        protected virtual void UpdateDataType(Type propertyType)
        {
            try
            {
                DataType = propertyType;
            }
            catch (Exception)
            {
                Value = DBNull.Value;
                DataType = propertyType;
            }
        }

        /// <summary>
        /// MaxLineCount 0 turns the check off. For example, MaxLineCount 3 with Lines.Length 3
        /// blocks another Enter.
        /// </summary>
        private bool IsMaxLineReached()
        {
            if (MaxLineCount == 0)
            {
                return false;
            }
            return Lines.Length >= MaxLineCount;
        }

        /// <summary>
        /// In character mode the limit is MaxLength. In byte mode each full-width character already
        /// in the text lowers the character limit by one, since it takes two bytes: MaxLength 10
        /// with "ab" and three full-width characters gives 7. Counting stops once the limit falls
        /// below 2.
        /// </summary>
        private void UpdateMaxChars()
        {
            var maxChars = MaxLength;

            if (MaxLengthUnit == LengthUnit.Byte)
            {
                var text = Text;
                for (int i = 0; i < text.Length; i++)
                {
                    if (CharHelper.IsFullWidth(text[i]))
                    {
                        maxChars--;
                    }

                    if (maxChars < 2)
                    {
                        break;
                    }
                }
            }
            MaxLengthChars = maxChars;
        }

        /// <summary>
        /// Starts holding back ValueChanged and clears the record of changes, so only changes from
        /// now on count.
        /// </summary>
        private void SuspendValueChanged()
        {
            _valueChangeSuspended = true;
            _valueChangeFired = false;
        }

        /// <summary>
        /// Ends holding back and raises ValueChanged once if any change happened meanwhile.
        /// </summary>
        private void ResumeValueChanged()
        {
            _valueChangeSuspended = false;
            if (_valueChangeFired)
            {
                OnValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removing before adding keeps exactly one subscription however often this runs.
        /// CurrencyManagers are watched through ItemChanged and other managers through
        /// PositionChanged, the same split used when detaching.
        /// </summary>
        private void AttachDataBindingEventHandlers(BindingManagerBase manager)
        {
            var currency = manager as CurrencyManager;
            if (currency != null)
            {
                currency.ItemChanged -= CurrencyManager_ItemChanged;
                currency.ItemChanged += CurrencyManager_ItemChanged;
            }
            else
            {
                manager.PositionChanged -= BindingManager_PositionChanged;
                manager.PositionChanged += BindingManager_PositionChanged;
            }
        }

        /// <summary>
        /// Looks up the bound field among the CurrencyManager's item properties and caches it. It
        /// stays null when there is no Value binding, the manager is not a CurrencyManager, or no
        /// field has that name.
        /// </summary>
        private PropertyDescriptor FieldDescriptor
        {
            get
            {
                if (_fieldDescriptor == null)
                {
                    var binding = DataBindings["Value"];
                    if (binding != null)
                    {
                        var currency = binding.BindingManagerBase as CurrencyManager;
                        if (currency != null)
                        {   // Beware! GetItemProperties works only if the CurrencyManager has a non-empty List! 
                            // Does NOT work for empty DataTable, works for empty DataSet.
                            PropertyDescriptorCollection list = currency.GetItemProperties();
                            _fieldDescriptor = list[binding.BindingMemberInfo.BindingField];
                        }
                    }
                }
                return _fieldDescriptor;
            }
        }

        /// <summary>
        /// Replaces any Value binding. A new binding is made only with a non-null source and a
        /// non-empty member; adding it raises CollectionChanged, which records source and member,
        /// and can throw for an invalid member. Otherwise only the source is stored. Inner
        /// validation is off during the change and restored only once a binding has been added.
        /// </summary>
        private void SetDataBinding(object dataSource, string dataMember)
        {
            _internalTextBox.CausesValidation = false;

            _fieldDescriptor = null;
            Binding binding = DataBindings["Value"];

            if (binding != null)
            {
                DataBindings.Remove(binding);
            }

            if (!Util.IsObjectDbNull(dataSource) && !string.IsNullOrEmpty(dataMember))
            {
                DataBindings.Add(new Binding("Value", dataSource, dataMember));
                _internalTextBox.CausesValidation = CausesValidation;
                UpdateEnabled();
            }
            else
            {
                _dataSource = dataSource;
            }
        }

        /// <summary>
        /// Disables the control when bound to a manager with no rows or no current position,
        /// outside design mode. It re-enables only a control that this method disabled, tracked by
        /// DisabledAfterBinding, so a control disabled by user code stays disabled. Returns the
        /// manager, or null when there is no binding or manager.
        /// </summary>
        private BindingManagerBase UpdateEnabled()
        {
            var binding = DataBindings["Value"];
            if (binding != null)
            {
                var manager = binding.BindingManagerBase;
                if (manager != null)
                {
                    var wasEnabled = Enabled;
                    if (_disableOnNoData && (manager.Count == 0 || manager.Position == -1) && !DesignMode)
                    {
                        if (wasEnabled)
                        {
                            _internalTextBox.DisabledAfterBinding = true;
                            Enabled = false;
                        }
                        return manager;
                    }

                    if (!wasEnabled && _internalTextBox.DisabledAfterBinding)
                    {
                        _internalTextBox.DisabledAfterBinding = false;
                        Enabled = true;
                    }
                    return manager;
                }
            }
            return null;
        }

        /// <summary>
        /// Converts to DataType unless the value already has that type or DataType is object. A
        /// string DataType keeps the value as it is: an int 5 stays an int rather than becoming
        /// "5".
        /// </summary>
        private object ChangeType(object value)
        {
            object result = value;
            if (value != null && value.GetType() != _dataType && _dataType != typeof(object))
            {
                if (DataType == typeof(string))
                {   // Do not convert string to null
                    result = value;
                }
                else
                {
                    result = ObjectEx.ChangeType(value, _dataType, CultureInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// With postpone, only the direction is stored. Otherwise the outermost parent selects the
        /// next tab stop after this control, searching nested containers and wrapping around;
        /// without a parent nothing happens.
        /// </summary>
        internal void TabToNextControl(bool forward, bool postpone)
        {
            if (postpone)
            {
                _tabDirection = forward ? 1 : -1;
                return;
            }
            Control top = null;
            for (var p = Parent; p != null; p = p.Parent)
            {
                top = p;
            }
            if (top != null)
            {
                top.SelectNextControl(this, forward, true, true, true);
            }
        }

        #endregion

        #region Hide properties

        /// <summary>
        /// Hidden from designers, and their setters ignore any value, so the base background image
        /// and layout are never changed through them.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set { }
        }

        #endregion Hide properties
    }
}
