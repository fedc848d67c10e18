/*
 * Turns whichever image source a control was given, whether a direct Image, an ImageList entry
 * chosen by index or key, or a ready C1Icon, into one current C1Icon. Each setter clears the
 * sources it overrides and calls UpdateImage, which picks the source, stores the icon and raises
 * IconUpdated. While a list is held, its RecreateHandle event becomes ControlInvalidated and its
 * Disposed event drops the list.
 */
using C1.Framework;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Input.Utils
{
    internal sealed class ImageToIconService : IDisposable
    {
        private C1Icon _icon;
        private Image _image;
        private ImageList _imageList;
        private int _imageIndex = -1;
        private string _imageKey = string.Empty;

        public ImageToIconService()
        {
        }

        /// <summary>
        /// Detaches the list handlers and drops references; subscribers to this object's own events
        /// stay attached.
        /// </summary>
        public void Dispose()
        {
            SetImageList(null);
            _icon = null;
            _image = null;
        }

        #region events
        public event EventHandler ControlInvalidated;
        private void OnControlInvalidated()
        {
            ControlInvalidated?.Invoke(this, EventArgs.Empty);
        }
        public event EventHandler<IconChangedEventArgs> IconUpdated;
        private void OnIconUpdated(C1Icon icon)
        {
            IconUpdated?.Invoke(this, new IconChangedEventArgs(icon));
        }
        #endregion

        public C1Icon Icon
        {
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    // Clearing the list and image first routes UpdateImage to its last branch,
                    // where a bitmap icon built from a list brings back that list, index and key.
                    SetImageList(null);
                    _image = null;
                    UpdateImage(value);
                }
            }
        }
        public Image Image
        {
            get
            {
                // Reads from the current icon rather than _image, so an icon taken from an
                // ImageList also reports that list's image.
                return _icon is C1BitmapIcon ? ((C1BitmapIcon)_icon).Source : null;
            }
            set
            {
                if (_image != value)
                {
                    _image = value;
                    if (_image != null)
                        _imageList = null;
                    UpdateImage();
                }
            }
        }
        public int ImageIndex
        {
            get
            {
                if (_imageList == null)
                    return -1;
                if (_imageList != null && _imageList.Images.Count <= _imageIndex)
                {
                    // Clamps an index left past the end after the list shrank: index 5 on a
                    // 3-image list becomes 2, and on an empty list −1.
                    _imageIndex = _imageList.Images.Count - 1;
                }
                return _imageIndex;
            }
            set
            {
                // −1 is accepted at any time; any other value needs a list and must be below its
                // image count.
                if (value != -1)
                {
                    if (_imageList == null)
                        throw new ArgumentOutOfRangeException();
                    if (_imageList != null && _imageList.Images.Count <= value)
                        throw new ArgumentOutOfRangeException();
                }
                if (_imageIndex != value)
                {
                    _imageIndex = value;
                    UpdateImage();
                }
            }
        }
        public string ImageKey
        {
            get { return _imageKey; }
            set
            {
                if (_imageKey != value)
                {
                    _imageKey = value;
                    UpdateImage();
                }
            }
        }
        public ImageList ImageList
        {
            get { return _imageList; }
            set
            {
                if (_imageList != value)
                {
                    SetImageList(value);
                    _image = null;
                    UpdateImage();
                }
            }
        }
        /// <summary>
        /// Unhooks the previous list before hooking the new one, so reassigning the same list keeps
        /// a single subscription.
        /// </summary>
        private void SetImageList(ImageList imageList)
        {
            if (_imageList != null)
            {
                _imageList.Disposed -= new EventHandler(ImageList_Disposed);
                _imageList.RecreateHandle -= new EventHandler(ImageList_RecreateHandle);
            }
            _imageList = imageList;
            if (_imageList != null)
            {
                _imageList.Disposed += new EventHandler(ImageList_Disposed);
                _imageList.RecreateHandle += new EventHandler(ImageList_RecreateHandle);
            }
        }
        private void ImageList_RecreateHandle(object sender, EventArgs e)
        {
            OnControlInvalidated();
        }
        private void ImageList_Disposed(object sender, EventArgs e)
        {
            // Sometimes the ImageList is disposed before the control that owns it, so remove all references to it.
            SetImageList(null);
        }

        private void UpdateImage(C1Icon icon = null)
        {
            if (_image != null)
                icon = new C1BitmapIcon
                {
                    Source = _image,
                    Size = _image.Size
                };
            else if (_imageList != null)
            {
                // The index branch runs first and the key branch may overwrite it, so a key found
                // in the list wins; with neither, the icon stays as passed in, null by default.
                if (ImageIndex > -1)
                {
                    icon = new C1BitmapIcon
                    {
                        ImageList = _imageList,
                        ImageIndex = ImageIndex,
                        Source = _imageList.Images[ImageIndex],
                        Size = _imageList.ImageSize
                    };
                }
                if (_imageList.Images.ContainsKey(ImageKey))
                {
                    icon = new C1BitmapIcon
                    {
                        ImageList = _imageList,
                        ImageKey = ImageKey,
                        Source = _imageList.Images[ImageKey],
                        Size = _imageList.ImageSize
                    };
                }
            }
            else if (icon is C1BitmapIcon bitmapIcon)
            {
                // Going through SetImageList hooks the adopted list's Disposed and RecreateHandle
                // events.
                if (bitmapIcon.ImageList is ImageList imageList)
                    SetImageList(imageList);

                _imageIndex = bitmapIcon.ImageIndex;
                _imageKey = bitmapIcon.ImageKey;
            }

            _icon = icon;
            // Raised on every call, even when the resulting icon equals the previous one.
            OnIconUpdated(_icon);
        }
    }
}
