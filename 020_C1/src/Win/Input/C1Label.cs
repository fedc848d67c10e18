namespace C1.Win.Input
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Drawing.Text;

	using C1.Win.Input.Utils;
	using C1.Win.Input.View;
	using C1.Win.Input.Base;
	using C1.Win.Input.Theming;
	using C1.Win.Input.Styles;
	using C1.Win.Input.Localization;
	using C1.Util.Licensing;

	/// <summary>
	/// Represents a Windows label control.
	/// </summary>
	[C1Description("C1Label", "Represents a Windows label control.")]
	[ToolboxItem(true)]
	public class C1Label : C1InputControl, ILabel
	{
		#region Fields
		private bool _useMnemonic;
		private readonly ImageToIconService _imageService;
		#endregion Fields

		#region Private/Internal properties
		private ILabelView _view = new LabelView();
		internal ILabelView View
		{
			get { return _view; }
		}
		#endregion Private/Internal properties

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the C1Label class.
		/// </summary>
		public C1Label()
			: base(new LabelThemeProvider())
		{
			// Registration check runs before any view or service is wired, so a failing check
			// stops construction before event handlers are attached.
			ProviderInfo.Validate(typeof(C1Label), this);

			// The view becomes the root element used for layout and painting; the cast assumes
			// LabelView derives from the framework element type.
			this.Element = (C1.Framework.Element)_view;

			this._imageService = new ImageToIconService();
			// Both handlers are attached before any image or icon property can be set, so the
			// first icon produced by the service reaches the view.
			this._imageService.ControlInvalidated += ImageService_ControlInvalidated;
			this._imageService.IconUpdated += ImageService_IconUpdated;

			// These defaults match the DefaultValue attributes on TextAlign and ImageAlign; change
			// both together or the designer will serialize the wrong values.
			this.TextAlign = ContentAlignment.TopLeft;
			this.ImageAlign = ContentAlignment.MiddleCenter;
			// _useMnemonic starts false, so assigning true here goes through the setter's change
			// check and sets the view's hotkey prefix to Hide.
			this.UseMnemonic = true;
		}
		#endregion Constructors

		#region Methods
		/// <summary>
		/// Releases the unmanaged resources used by the C1Label and optionally releases the attached views.
		/// </summary>
		/// <param name="disposing">
		/// <c>true</c> to release both managed and unmanaged resources; otherwise, <c>false</c>.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The view and the image service are owned by this control and released only on
				// explicit disposal, before the base class tears down.
				_view.Dispose();
				_imageService.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion Methods

		#region Theming
		/// <summary>
		/// Gets the C1Label styles.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1Label.Styles", "The C1Label styles.")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LabelStyles Styles
		{
			get
			{
				// Returns null if the provider's current theme is not a LabelStyles instance.
				return ThemeProvider.CurrentTheme as LabelStyles;
			}
			set
			{
				// The setter copies the passed styles into the current theme object rather than
				// replacing it, so the provider keeps its own instance.
				if (ThemeProvider.CurrentTheme != value)
				{
					ThemeProvider.CurrentTheme.Copy(value);
				}
			}
		}
		#endregion Theming

		#region Layout and styling
		internal override void ApplyStyle()
		{
			_view.ApplyStyle(ThemeProvider.CurrentTheme);
		}
		#endregion Layout and styling

		#region Icon update

		private void ImageService_IconUpdated(object sender, IconChangedEventArgs e)
		{
			// The service pushes the resolved icon into the view; the label keeps no copy of its
			// own.
			this._view.Icon = e.Icon;
		}

		private void ImageService_ControlInvalidated(object sender, EventArgs e)
		{
			this.Invalidate();
		}
		#endregion Icon update

		#region Layout handling

		/// <summary>
		/// Gets the preferred size for the label.
		/// </summary>
		/// <param name="proposedSize">The custom-sized area for the control.</param>
		/// <returns>
		/// The actual size of the label.
		/// </returns>
		/// <value>
		/// A Size object representing the actual size of the label.
		/// </value>
		public override Size GetPreferredSize(Size proposedSize)
		{
			// Measuring is done in two passes. First the element is laid out at MinimumSize with
			// fixed dimensions, then auto width and height are turned on and it is laid out again.
			// The second Size is the content-fitted result.
			if (this.AutoSize)
			{
				this.Element.Size = this.MinimumSize;
				// SetDirty with children forces every child to re-measure. Without it, Layout
				// could reuse sizes from the previous pass.
				this.Element.SetDirty(true);
				this.Element.Layout();

				// Once set, AutoHeight and AutoWidth stay on, so later layouts of the element keep
				// fitting their content.
				this.Element.AutoHeight = true;
				this.Element.AutoWidth = true;

				this.Element.SetDirty(true);
				this.Element.Layout();
				return this.Element.Size;
			}
			return base.GetPreferredSize(proposedSize);
		}

		#region DefaultSize

		/// <inheritdoc />
		protected override Size DefaultSize
		{
			get
			{
				// When AutoSize is on, the height comes from PreferredHeight, which calls
				// PreferredSize and so runs GetPreferredSize. The width always stays at the
				// constant default.
				return new Size(Consts.Label_DefaultSize.Width, this.AutoSize ? this.PreferredHeight : Consts.Label_DefaultSize.Height);
			}
		}

		#endregion DefaultSize

		#region Trimming
		/// <summary>
		/// Gets or sets a value indicationg how to trim characters that do not fit in the space available.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1Label.Trimming", "A value indicationg how to trim characters that do not fit in the space available.")]
		[DefaultValue(System.Drawing.StringTrimming.None)]
		public StringTrimming Trimming
		{
			get
			{
				return _view.Trimming;
			}
			set
			{
				_view.Trimming = value;
			}
		}
		#endregion Trimming
		#endregion Layout handling

		#region Public Properties

		#region Text
		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1Label.Text", "The text associated with this control.")]
		[DefaultValue("")]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design.Core", typeof(UITypeEditor))]
		[SettingsBindable(true)]
		public override string Text
		{
			get
			{
				return _view.Text;
			}
			set
			{
				// OnTextChanged is raised only for a real change; assigning the same string is a
				// no-op.
				if (_view.Text != value)
				{
					_view.Text = value;
					OnTextChanged(EventArgs.Empty);
				}
			}
		}
		#endregion Text

		#region UseMnemonic
		/// <summary>
		/// Gets or sets a value indicating whether the first character that is preceded by an ampersand (&amp;) 
		/// is used as the mnemonic key of the control.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1Label.UseMnemonic", "A value indicating whether the first character that is preceded by an ampersand (&) is used as the mnemonic key of the control.")]
		[DefaultValue(true)]
		public bool UseMnemonic
		{
			get
			{
				return _useMnemonic;
			}
			set
			{
				if (_useMnemonic != value)
				{
					_useMnemonic = value;
					// With mnemonics on, the ampersand prefix is hidden and underlines the next
					// character. With them off, the ampersand is drawn literally.
					_view.HotkeyPrefix = value ? HotkeyPrefix.Hide : HotkeyPrefix.None;
				}
			}
		}
		#endregion UseMnemonic

		#region Icon
		/// <summary>
		/// Gets or sets the C1Icon that is displayed on a label control.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1Label.Icon", "The C1Icon that is displayed on a label control.")]
		[DefaultValue(null)]
		public C1.Framework.C1Icon Icon
		{
			get
			{
				return this._imageService.Icon;
			}
			set
			{
				this._imageService.Icon = value;
			}
		}
		#endregion Icon

		#region TextImageRelation
		/// <summary>
		/// Gets or sets the position of text and image relative to each other.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1Label.TextImageRelation", "The position of text and image relative to each other.")]
		[DefaultValue(System.Windows.Forms.TextImageRelation.Overlay)]
		public TextImageRelation TextImageRelation
		{
			get
			{
				return _view.TextImageRelation;
			}
			set
			{
				_view.TextImageRelation = value;
			}
		}
		#endregion TextImageRelation

		#region TextAlign
		/// <summary>
		/// Gets or sets the alignment of the text on the button control.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1Label.TextAlign", "The alignment of the text on the button control.")]
		[DefaultValue(ContentAlignment.TopLeft)]
		public virtual ContentAlignment TextAlign
		{
			get
			{
				return _view.TextAlign;
			}
			set
			{
				if (_view.TextAlign != value)
				{
					_view.TextAlign = value;
					OnTextAlignChanged(EventArgs.Empty);
				}
			}
		}
		#endregion TextAlign

		#region ImageAlign
		/// <summary>
		/// Gets or sets the alignment of the image on the button control.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1Label.ImageAlign", "The alignment of the image on the button control.")]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		public ContentAlignment ImageAlign
		{
			get
			{
				return _view.ImageAlign;
			}
			set
			{
				_view.ImageAlign = value;
			}
		}

		#endregion ImageAlign

		#region Image
		/// <summary>
		/// Gets or sets the image that is displayed on a button control.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1Label.Image", "The image that is displayed on a button control.")]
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
		#endregion Image

		#region ImageIndex
		/// <summary>
		/// Gets or sets the image list index value of the image displayed on the button control.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1Label.Image", "The image list index value of the image displayed on the button control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(ImageIndexConverter))]
		[Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core",
			typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.Repaint)]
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
		#endregion ImageIndex

		#region ImageKey
		/// <summary>
		/// Gets or sets the key accessor for the image in the ImageList property.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1Label.ImageKey", "The key accessor for the image in the ImageList property.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(ImageKeyConverter))]
		[Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core",
			typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.Repaint)]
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
		#endregion ImageKey

		#region ImageList
		/// <summary>
		/// Gets or sets the ImageList that contains the Imagedisplayed on a button control.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1Label.ImageList", "The ImageList that contains the Image" +
			"displayed on a button control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[RefreshProperties(RefreshProperties.Repaint)]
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
		#endregion ImageList

		#region AutoSize

		/// <summary>
		/// Gets or sets a value that indicates whether the control resizes based on its contents.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("C1Label.AutoSize", "A value that indicates whether the control resizes based on its contents.")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set
			{
				// The base value is set first so the view and later layout see the new AutoSize
				// state.
				base.AutoSize = value;
				_view.SetAutoSize(value);
				if (value)
                {
					// Trimming is forced to None whenever auto-sizing is turned on, so
					// content-fitted measurement is not shortened. Setting Trimming later can
					// change this again.
					this.Trimming = System.Drawing.StringTrimming.None;

				}
			}
		}
		#endregion AutoSize

		#region PreferredHeight

		/// <summary>
		/// Gets the height of the control (in pixels), assuming a single line of text is displayed.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("C1Label.PreferredHeight", "The height of the control (in pixels), assuming a single line of text is displayed.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int PreferredHeight
		{
			get { return this.PreferredSize.Height; }
		}
		#endregion PreferredHeight

		#region PreferredWidth

		/// <summary>
		/// Gets the width of the control (in pixels), assuming a single line of text is displayed.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("C1Label.PreferredWidth", "The width of the control (in pixels), assuming a single line of text is displayed.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int PreferredWidth
		{
			get { return this.PreferredSize.Width; }
		}
		#endregion PreferredWidth

		#endregion
		#region Events

		#region AutoSize

		#region AutoSizeChanged

		/// <summary>
		/// Occurs when the value of the AutoSize property changes.
		/// </summary>
		[C1Category("Property Changed")]
		[C1Description("C1Label.TextAlignChanged", "Occurs when the value of the AutoSize property changes.")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new event EventHandler AutoSizeChanged
		{
			// Re-declared only to make the inherited event visible in the designer and property
			// grid; subscriptions go straight to the base event.
			add { base.AutoSizeChanged += value; }
			remove { base.AutoSizeChanged -= value; }
		}
		#endregion AutoSizeChanged

		#endregion AutoSize

		#region TextAlignChanged

		/// <summary>
		/// Occurs when the value of the TextAlign property changes.
		/// </summary>
		[C1Category("Property Changed")]
		[C1Description("C1Label.TextAlignChanged", "Occurs when the value of the TextAlign property changes.")]
		public event EventHandler TextAlignChanged;
		/// <summary>
		/// Raises the TextAlignChanged event.
		/// </summary>
		/// <param name="e">The eventArgs.</param>
		protected virtual void OnTextAlignChanged(EventArgs e)
		{
			TextAlignChanged?.Invoke(this, e);
		}

		#endregion TextAlignChanged
		#endregion Events
	}
}
