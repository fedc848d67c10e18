/*
 * Builds the visual for one combo box item: a button element holding an icon panel followed by a
 * text element, both filled from the owning item. The constructor lays out the children and calls
 * UpdateIcon. UpdateContent refreshes the text and icon when a cached view is reused, and Dispose
 * tears down styles and children. Hot-state flips found in OnStateChanged are raised as
 * HotChanged, and the explicit interface members expose IsHot and Click.
 */
using System;
using System.Windows.Forms;
using C1.Win.Input.Utils;
using C1.Win.Themes;
using C1.Framework;
using System.ComponentModel.Design.Serialization;

namespace C1.Win.Input.View
{
  /// <summary>
  /// Represents the view of the <see cref="ComboBoxItem"/> class.
  /// </summary>
  internal class ComboBoxItemView : ButtonElement, IComboBoxItemView, IDisposable
  {
    private readonly TextElement _textElement;
    private readonly StackPanel _iconPanel;
    private readonly ComboBoxItem _owner;
    /// <summary>
    /// Replaced on each UpdateIcon call. When it is a bitmap icon backed by an image list, its
    /// Source bitmap was pulled from that list, so it is disposed before replacement and in
    /// Dispose.
    /// </summary>
    private C1Icon _icon;

    /// <summary>
    /// Initializes a new instance of the <see cref="ComboBoxItemView"/> class.
    /// </summary>
    /// <param name="owner">The item that owns this element.</param>
    public ComboBoxItemView(ComboBoxItem owner)
    {
      _owner = owner;

      // item container
      Style = new Style(this)
        {
          Name = "Item",
          Padding = Consts.ComboBox_Item_Padding,
          ChildSpacing = new System.Drawing.Size(2, 0)
        };
      // Inherited children are removed so only the icon panel and the text element remain, in that
      // order, which places the icon to the left of the text.
      Children.Clear();

      // icon panel
      _iconPanel = new StackPanel
      {
        Style = new Style
        {
          HorizontalAlignment = Alignment.Center,
          VerticalAlignment = Alignment.Center
        }
      };
      Children.Add(_iconPanel);
      // Runs after _iconPanel is assigned and added, because UpdateIcon clears and refills that
      // panel.
      UpdateIcon();

      // text
      _textElement = new TextElement
      {
        Text = owner.DisplayText,
        Style = new Style
        {
          WordWrap = false,
          FontPadding = true
        }
      };
      Children.Add(_textElement);
    }

    public void Dispose()
    {
      if (_icon is C1BitmapIcon iconE && iconE.ImageList is ImageList)
      {
        iconE.Source.Dispose();
      }
      _iconPanel?.Style.Dispose();
      _iconPanel?.Children.Clear();
      this.ClearChildren();
      Style?.Dispose();
    }

    public void UpdateContent()
    {
      _textElement.Text = _owner.DisplayText;
      // The old bitmap is released here because UpdateIcon fetches a new Source from the image
      // list.
      if (_icon is C1BitmapIcon icon && icon.ImageList is ImageList imlst)
      {
        icon.Source.Dispose();
      }
      UpdateIcon();
    }
    public Element GetElement() { 
      return this;
    }
    public ComboBoxItem GetItem()
    {
      return _owner;
    }

    public event EventHandler HotChanged;

    /// <summary>
    /// Raises the <see cref="HotChanged"/> event.
    /// </summary>
    private void OnHotChanged()
    {
      HotChanged?.Invoke(this, EventArgs.Empty);
    }

    protected override void OnStateChanged(ElementFlags oldFlags)
    {
      base.OnStateChanged(oldFlags);
      // The XOR is true only when the hot state flipped, so the event fires on both entering and
      // leaving. For example, old flags with Hot and IsHot false give false ^ true = true.
      if (IsHot ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
      {
        OnHotChanged();
      }
    }

    /// <summary>
    /// Rescales the item's constants when the DPI changes.
    /// </summary>
    public override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
    {
      base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
      // Values are recomputed from the unscaled constants at the new DPI rather than scaled from
      // the current values, so repeated DPI changes do not compound.
      Style.Padding = ScaleToDPI(Consts.ComboBox_Item_Padding, deviceDpiNew);
      Style.ChildSpacing = new System.Drawing.Size(ScaleToDPI(2, deviceDpiNew), 0);
    }

    /// <summary>
    /// Overridden with an empty body, so the base mouse-leave handling does not run for items.
    /// </summary>
    public override void OnMouseLeave(EventArgs e)
    {
    }

    /// <summary>
    /// Updates the icon for item element
    /// </summary>
    private void UpdateIcon()
    {
      _iconPanel.ClearChildren();

      _icon = _owner.Icon;
      if (_icon != null)
      {
        // The item's own icon takes precedence. ImageIndex is tried first and ImageKey second, so
        // index 5 in a list of 3 images falls back to the key. If neither matches, the icon keeps
        // its existing Source.
        if (_icon is C1BitmapIcon iconE && iconE.ImageList is ImageList iml)
        {
          if (iconE.ImageIndex > -1 && iml.Images.Count > iconE.ImageIndex)
          {
            iconE.Source = iml.Images[iconE.ImageIndex];
          }
          else if (!string.IsNullOrEmpty(iconE.ImageKey) && iml.Images.ContainsKey(iconE.ImageKey))
          {
            iconE.Source = iml.Images[iconE.ImageKey];
          }
        }
      }
      else if (_owner.ImageList != null)
      {
        if (_owner.ImageIndex > -1 && _owner.ImageList.Images.Count > _owner.ImageIndex)
        {
          _icon = new C1BitmapIcon { ImageIndex = _owner.ImageIndex, ImageList = _owner.ImageList, Source = _owner.ImageList.Images[_owner.ImageIndex], Size = _owner.ImageList.ImageSize };
        }
        else if (!string.IsNullOrEmpty(_owner.ImageKey) && _owner.ImageList.Images.ContainsKey(_owner.ImageKey))
        {
          _icon = new C1BitmapIcon { ImageKey = _owner.ImageKey, ImageList = _owner.ImageList, Source = _owner.ImageList.Images[_owner.ImageKey], Size = _owner.ImageList.ImageSize };
        }
      }

      if (_icon != null)
      { 
        var element = IconElement.CreateElement(_icon);
        // If no element is created, the panel stays empty and only text is shown.
        if (element != null)
        {
          _iconPanel.Children.Add(element);
        }
      }
    }

    bool IComboBoxItemView.IsHot { get { return IsHot; } }
    event EventHandler IComboBoxItemView.Click { add { Click += value; } remove { Click -= value; } }
  }
}
