/*
 * Renders a composite icon by keeping one child renderer for each sub-icon and stacking their
 * images, in collection order, into one cached bitmap. The child list is rebuilt, and the cache
 * dropped, whenever the icon's Icons collection changes. The constructor subscribes to that change
 * event and Dispose unsubscribes.
 */
using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// Draw <see cref="C1CompositeIcon"/>.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CompositeIconRenderer : IconRenderer
    {
        /// <summary>
        /// Makes Dispose run only once.
        /// </summary>
        private bool _disposed;

        #region ctor.

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeIconRenderer"/> class instance.
        /// </summary>
        /// <param name="icon"><see cref="C1CompositeIcon"/> to be rendered.</param>
        /// <param name="deviceDpi">Display dpi for which the icon should be renderer.</param>
        public CompositeIconRenderer(C1CompositeIcon icon, int deviceDpi) : base(icon, deviceDpi)
        {
            // The renderers exist before the handler is attached, so the first render already has
            // children.
            RecreateRenderers();
            CompositeIcon.Icons.CollectionChanged += Icons_CollectionChanged;
        }

        #endregion

        #region Event handlers.

        /// <summary>
        /// Any change rebuilds every child renderer rather than patching the list. The cache is
        /// cleared so the next GetImage recomposes.
        /// </summary>
        private void Icons_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ResetCache();
            RecreateRenderers();
        }

        #endregion

        #region Public methods.

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            base.Dispose(disposing);

            if (disposing)
            {
                // The type pattern also skips the unsubscribe when CompositeIcon is null.
                if (CompositeIcon?.Icons is ObservableCollection<C1Icon> icons)
                {
                    icons.CollectionChanged -= Icons_CollectionChanged;
                }
            }

            _disposed = true;
        }

        #endregion

        #region Public properties.

        /// <summary>
        /// Gets <see cref="List{GeneralIconRenderer}"/> that represent each sub icon of <see cref="CompositeIcon"/>.
        /// </summary>
        public List<IconRenderer> IconRenderers { get; } = new List<IconRenderer>();

        #endregion

        #region IconRenderer overrides.

        private C1CompositeIcon CompositeIcon => Icon as C1CompositeIcon;

        /// <inheritdoc/>
        public override Size Size
        {
            get
            {
                // A size set on this renderer wins. Otherwise the result takes the largest width
                // and largest height among the children, so 16×24 and 20×12 give 20×24.
                var size = base.Size;
                if (!size.IsEmpty)
                {
                    return size;
                }

                foreach (var item in IconRenderers)
                {
                    size = new Size(Math.Max(size.Width, item.Size.Width), Math.Max(size.Height, item.Size.Height));
                }

                return size;
            }
            set
            {
                // The value goes to each child and is not stored on this renderer, so the getter
                // keeps deriving the size from the children.
                foreach (var item in IconRenderers)
                {
                    item.Size = value;
                }
                ResetCache();
            }
        }

        /// <inheritdoc/>
        public override Image GetImage()
        {
            var size = ScaledSize;
            var result = CachedImage;
            if (result != null)
            {
                return result;
            }

            var width = size.Width;
            var height = size.Height;
            // An empty size returns null and caches nothing.
            if (width <= 0 || height <= 0)
            {
                return null;
            }

            result = new Bitmap(width, height);
            using (var g = Graphics.FromImage(result))
            {
                foreach (var item in IconRenderers)
                {
                    var image = item.GetImage();
                    if (image != null)
                    {
                        // Every child is drawn at the origin at its own size, so later icons paint
                        // over earlier ones and anything beyond the bitmap is cut off.
                        g.DrawImage(image, 0, 0);
                    }
                }
            }

            CachedImage = result;
            return result;
        }

        #endregion

        #region Private area.

        private void RecreateRenderers()
        {
            IconRenderers.Clear();
            foreach (var item in CompositeIcon.Icons)
            {
                // Each child renderer gets this renderer's DPI.
                IconRenderers.Add(CreateRenderer(item, DeviceDpi));
            }
        }

        #endregion
    }
}
