using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// A form whose caption the form draws itself, in the ribbon's style: the icon, the title (with the
	/// caption of a maximized MDI child) and the minimize, maximize, close and help buttons, which act
	/// on the window. The caption takes the top of the client area.
	/// </summary>
	public class C1RibbonForm : Form
	{
		private const int WS_CAPTION = 0x00C00000;

		private readonly RibbonStyle _ribbonStyle = new RibbonStyle();
		private readonly FormButton _minimizeButton, _maximizeButton, _closeButton, _helpButton;
		private readonly FormIcon _formIcon;
		private readonly FormTitle _title;
		private FormButtonStyle _hotButton, _pressedButton;
		private bool _captionActive;
		private Icon _icon;
		private Image _windowIcon;

		/// <summary>
		/// Creates a new ribbon form.
		/// </summary>
		public C1RibbonForm()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
			_minimizeButton = new FormButton(this, FormButtonStyle.Minimize);
			_maximizeButton = new FormButton(this, FormButtonStyle.Maximize);
			_closeButton = new FormButton(this, FormButtonStyle.Close);
			_helpButton = new FormButton(this, FormButtonStyle.Help);
			_formIcon = new FormIcon(this);
			_title = new FormTitle(this);
			CloseButtonEnabled = true;
		}

		#region ** caption state

		internal RibbonStyle RibbonStyle { get { return _ribbonStyle; } }
		internal FormButton MinimizeButton { get { return _minimizeButton; } }
		internal FormButton MaximizeButton { get { return _maximizeButton; } }
		internal FormButton CloseButton { get { return _closeButton; } }
		internal FormButton HelpFormButton { get { return _helpButton; } }
		internal FormIcon FormIcon { get { return _formIcon; } }
		internal FormTitle Title { get { return _title; } }

		internal FormButtonStyle HotButton { get { return _hotButton; } }
		internal FormButtonStyle PressedButton { get { return _pressedButton; } }
		internal bool CaptionActive { get { return _captionActive; } }

		/// <summary>Gets or sets whether the close button can be clicked.</summary>
		internal bool CloseButtonEnabled { get; set; }

		internal FormWindowState State { get { return WindowState; } }
		internal bool Rtl { get { return RightToLeft == RightToLeft.Yes; } }
		internal bool HasTitleBar { get { return FormBorderStyle != FormBorderStyle.None; } }
		internal bool HasSystemMenu { get { return ControlBox && HasTitleBar; } }
		internal Font CaptionFontInner { get { return SystemFonts.CaptionFont ?? Font; } }

		/// <summary>The caption sits in the client area, inside no window frame.</summary>
		internal int GetCustomBorder()
		{
			return 0;
		}

		internal Image WindowIcon
		{
			get
			{
				if (_icon != Icon)
				{
					_icon = Icon;
					_windowIcon = _icon == null ? null : _icon.ToBitmap();
				}
				return _windowIcon;
			}
		}

		private int CaptionHeight
		{
			get { return HasTitleBar ? GetCustomBorder() + _ribbonStyle.ConstSet[StyleConst.FormTitleHeight] : 0; }
		}

		#endregion

		#region ** overrides

		/// <summary>Leaves out the system caption, which this form draws itself.</summary>
		protected override CreateParams CreateParams
		{
			get
			{
				var cp = base.CreateParams;
				if (HasTitleBar)
					cp.Style &= ~WS_CAPTION;
				return cp;
			}
		}

		/// <summary>Gets the client area below the caption.</summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				var r = base.DisplayRectangle;
				int h = CaptionHeight;
				r.Y += h;
				r.Height -= h;
				return r;
			}
		}

		protected override void OnTextChanged(System.EventArgs e)
		{
			// The window text that the MDI frame gives itself around a maximized child is not the
			// form's caption: the title adds the child's caption itself.
			var child = ActiveMdiChild;
			if (child == null || child.WindowState != FormWindowState.Maximized)
				_title.WindowCaption = Text ?? string.Empty;
			Invalidate();
			base.OnTextChanged(e);
		}

		protected override void OnMdiChildActivate(System.EventArgs e)
		{
			Invalidate();
			base.OnMdiChildActivate(e);
		}

		protected override void OnActivated(System.EventArgs e)
		{
			_captionActive = true;
			UpdateCaption();
			base.OnActivated(e);
		}

		protected override void OnDeactivate(System.EventArgs e)
		{
			_captionActive = false;
			UpdateCaption();
			base.OnDeactivate(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			SetHotButton(HitTest(e.Location));
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			SetHotButton(FormButtonStyle.None);
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && HitTest(e.Location) != FormButtonStyle.None)
			{
				_pressedButton = HitTest(e.Location);
				UpdateCaption();
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			var pressed = _pressedButton;
			_pressedButton = FormButtonStyle.None;
			UpdateCaption();
			if (pressed != FormButtonStyle.None && pressed == HitTest(e.Location))
				ClickButton(pressed);
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (!HasTitleBar)
				return;
			UpdateCaptionLayout();
			var g = e.Graphics;
			var captionRect = new Rectangle(0, 0, ClientSize.Width, CaptionHeight);
			var provider = _ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormTitle);
			using (var brush = provider.GetBrush(captionRect))
				g.FillRectangle(brush, captionRect);
			_formIcon.Render(g);
			_title.Render(g);
			foreach (var button in Buttons)
				button.Render(g, 0, 0);
		}

		#endregion

		#region ** implementation

		private FormButton[] Buttons
		{
			get { return new[] { _minimizeButton, _maximizeButton, _closeButton, _helpButton }; }
		}

		/// <summary>
		/// Lays out the buttons, then the icon and the title, which take the room the buttons leave
		/// and shows the caption of a maximized MDI child; then updates the buttons' states.
		/// </summary>
		internal void UpdateCaptionLayout()
		{
			var child = ActiveMdiChild;
			_title.ChildCaption = child != null ? child.Text : null;
			_title.ShowChildCaption = child != null && child.WindowState == FormWindowState.Maximized;
			var windowRect = ClientRectangle;
			foreach (var button in Buttons)
				button.UpdateBounds(windowRect);
			_formIcon.UpdateBounds(windowRect);
			_title.UpdateBounds(windowRect);
			foreach (var button in Buttons)
				button.UpdateState();
		}

		private void UpdateCaption()
		{
			UpdateCaptionLayout();
			Invalidate(new Rectangle(0, 0, ClientSize.Width, CaptionHeight));
		}

		/// <summary>Gets the enabled button at a point of the client area.</summary>
		internal FormButtonStyle HitTest(Point pt)
		{
			UpdateCaptionLayout();
			if (_minimizeButton.Visible && _minimizeButton.Enabled && _minimizeButton.Bounds.Contains(pt)) return FormButtonStyle.Minimize;
			if (_maximizeButton.Visible && _maximizeButton.Enabled && _maximizeButton.Bounds.Contains(pt)) return FormButtonStyle.Maximize;
			if (_closeButton.Visible && _closeButton.Enabled && _closeButton.Bounds.Contains(pt)) return FormButtonStyle.Close;
			if (_helpButton.Visible && _helpButton.Enabled && _helpButton.Bounds.Contains(pt)) return FormButtonStyle.Help;
			return FormButtonStyle.None;
		}

		private void SetHotButton(FormButtonStyle button)
		{
			if (_hotButton != button)
			{
				_hotButton = button;
				UpdateCaption();
			}
		}

		/// <summary>Does what a caption button does to the window.</summary>
		internal void ClickButton(FormButtonStyle button)
		{
			switch (button)
			{
				case FormButtonStyle.Close:
					Close();
					break;
				case FormButtonStyle.Minimize:
					WindowState = WindowState == FormWindowState.Minimized ? FormWindowState.Normal : FormWindowState.Minimized;
					break;
				case FormButtonStyle.Maximize:
					WindowState = WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
					break;
				case FormButtonStyle.Help:
					OnHelpButtonClicked(new CancelEventArgs());
					break;
			}
		}

		#endregion
	}
}
