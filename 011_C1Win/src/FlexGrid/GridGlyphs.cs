/*
 * Resolves the icon for each GlyphEnum value and caches renderers that draw it in a given cell
 * style. An icon is looked up first in this instance's custom table, set through the indexer. Next
 * comes a theme table shared by all instances, and last a static shared table filled lazily from
 * matching IconTemplate properties. Renderers are cached per glyph and per style identity,
 * refreshed when the style context reports a change or the view's DPI changes, and dropped for a
 * glyph when its custom icon is replaced. The constructor subscribes to StyleChanged, and Dispose
 * removes that subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using C1.Framework;
using C1.Win.FlexGrid.Util.Styles;
using Style = C1.Win.FlexGrid.Util.Styles.Style;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Holds a collection of images used by the FlexGrid.
    /// </summary>
    public class GridGlyphs : IDisposable
    {
        private GridModel   _gridModel;
        /// <summary>
        /// Static, so one theme table serves every grid; UpdateGlyphs clears it and the next lookup
        /// recreates it.
        /// </summary>
        private static Hashtable _sharedThemeGlyphs;
        /// <summary>
        /// Created on the first non-null SetGlyph and null until then.
        /// </summary>
        private Hashtable   _customGlyphs;
        private bool        _disposed;
        private object      _thisLock = new object();
        private int         _deviceDpi = DefaultDpi;
        private const int   DefaultDpi = 96;

        /// <summary>
        /// The outer key is the glyph and the inner key the style identity from GetStyleID, so a
        /// glyph drawn in several styles keeps one renderer per style.
        /// </summary>
        private Dictionary<GlyphEnum, Dictionary<Point, IconRenderer>> _glyphCache = new Dictionary<GlyphEnum, Dictionary<Point, IconRenderer>>();

        internal GridGlyphs(GridModel gridModel) 
        {
            _gridModel = gridModel;
            StyleContext styleCtx = _gridModel?._styles?._styleCtx;
            if (styleCtx != null)
            {
                styleCtx.StyleChanged += StyleContext_StyleChanged;
            }
        }

        /// <summary>
        /// Sets / Gets an icon value for a specified glyph.
        /// </summary>
        /// <param name="glyph">The type of icon. See <see cref="GlyphEnum"/> for details.</param>
        /// <returns>Returns a C1Icon for specified glyph.</returns>
        public C1Icon this[GlyphEnum glyph]
        {
            get
            {
                return GetGlyph(glyph);
            }
            set
            {
                SetGlyph(glyph, value);
            }
        }

        /// <summary>
        /// Custom icons win over theme icons, which win over the shared default icons.
        /// </summary>
        private C1Icon GetGlyph(GlyphEnum glyph)
        {
            C1Icon img = GetCustomGlyph(glyph);
            if (img != null) return img;

            img = GetSharedThemeGlyph(glyph);
            if (img != null) return img;

            return GetSharedGlyph(glyph);
        }

        internal C1Icon GetCustomGlyph(GlyphEnum glyph)
        {
            Hashtable customGlyphs = this._customGlyphs;

            if (customGlyphs == null) return null;
            if (!customGlyphs.Contains(glyph)) return null;

            return customGlyphs[glyph] as C1Icon;
        }

        private C1Icon GetSharedThemeGlyph(GlyphEnum glyph)
        {
            BuildSharedThemeGlyphsIfNeeded();

            Hashtable sharedGlyphs = _sharedThemeGlyphs;

            if (sharedGlyphs == null) return null;
            if (!sharedGlyphs.Contains(glyph)) return null;

            return sharedGlyphs[glyph] as C1Icon;
        }

        /// <summary>
        /// Double-checked under the lock. While the grid model has no view nothing is built and the
        /// theme table stays null.
        /// </summary>
        private void BuildSharedThemeGlyphsIfNeeded()
        {
            if (_gridModel?.View == null)
                return;

            if (_sharedThemeGlyphs != null)
                return;

            lock (_thisLock)
            {
                if (_sharedThemeGlyphs != null)
                    return;

                _sharedThemeGlyphs = new Hashtable();

                if (!System.Windows.Forms.Application.RenderWithVisualStyles)
                    return;
            }
        }

        /// <summary>
        /// First reads the static table without locking, then rechecks under a lock on that table
        /// before creating the icon from its template. The result is stored even when null; a
        /// stored null fails the img != null test, so later calls try the template again.
        /// </summary>
        C1Icon GetSharedGlyph(GlyphEnum glyph)
        {
            C1Icon img = null;

            Hashtable sharedGlyphs = _sharedGlyphs;
            if (sharedGlyphs != null && sharedGlyphs.Contains(glyph))
            {
                img = sharedGlyphs[glyph] as C1Icon;
                if (img != null) return img;
            }

            lock (_sharedGlyphs)
            {
                if (sharedGlyphs != null)
                {
                    if (sharedGlyphs.Contains(glyph))
                    {
                        img = sharedGlyphs[glyph] as C1Icon;
                        if (img != null) return img;
                    }

                    var template = GetIconTemplate(glyph);
                    if (template != null)
                    {
                        img = template.CreateIcon();
                    }
                    sharedGlyphs[glyph] = img;
                }
            }
            return img;
        }

        /// <summary>
        /// A null icon removes the custom entry, so the glyph falls back to theme or default icons.
        /// Either way the glyph's cached renderers are dropped and views are notified.
        /// </summary>
        internal void SetGlyph(GlyphEnum glyph, C1Icon img)
        {
            if (_customGlyphs == null && img != null)
                _customGlyphs = new Hashtable();

            var customGlyphs = _customGlyphs;

            if (img != null)
                customGlyphs[glyph] = img;
            else if (customGlyphs != null && customGlyphs.Contains(glyph))
                customGlyphs.Remove(glyph);

            _glyphCache.Remove(glyph);

            _gridModel?.NotifyViews(GridChangedTypeEnum.GridChanged);
        }

        /// <summary>
        /// The next GetSharedThemeGlyph call rebuilds the theme table.
        /// </summary>
        internal void UpdateGlyphs()
        {
            lock (_thisLock)
            {
                _sharedThemeGlyphs = null;
            }
        }

        #region IDisposable
        /// <summary>
        /// Releases all managed and unmanaged resources used by an instance of the <see cref="GridGlyphs"/> class and optionally releases the managed resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="GridGlyphs"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">Set to true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                StyleContext styleCtx = _gridModel?._styles?._styleCtx;
                if (styleCtx != null)
                {
                    styleCtx.StyleChanged -= StyleContext_StyleChanged;
                }
            }
            _disposed = true;
        }
        #endregion

        /// <summary>
        /// Reading this also syncs the DPI: when the view's DPI differs from the last one seen,
        /// every cached renderer gets the new value. With no view it falls back to 96.
        /// </summary>
        private int DeviceDpi
        {
            get
            {
                C1FlexGridBase view = _gridModel?.View;
                if (view == null)
                {
                    _deviceDpi = DefaultDpi;
                    return _deviceDpi;
                }

                int viewDeviceDpi = view.GetDeviceDpi();
                if (_deviceDpi != viewDeviceDpi)
                {
                    _deviceDpi = viewDeviceDpi;
                    foreach (KeyValuePair<GlyphEnum, Dictionary<Point, IconRenderer>> item in _glyphCache)
                    {
                        foreach (KeyValuePair<Point, IconRenderer> styleRenderer in item.Value)
                        {
                            styleRenderer.Value.DeviceDpi = _deviceDpi;
                        }
                    }
                }

                return _deviceDpi;
            }
        }

        internal Image GetIconImage(GlyphEnum glyph, CellStyle cs)
        {
            IconRenderer iconRenderer = GetIconRenderer(glyph, cs);
            if (iconRenderer == null)
                return null;

            return iconRenderer.GetImage();
        }

        /// <summary>
        /// Returns Size.Empty when no renderer can be had, for example when cs is null.
        /// </summary>
        internal Size GetIconSize(GlyphEnum glyph, CellStyle cs)
        {
            IconRenderer iconRenderer = GetIconRenderer(glyph, cs);
            if (iconRenderer == null)
                return Size.Empty;

            return iconRenderer.ScaledSize;
        }

        internal int GetIconWidth(GlyphEnum glyph, CellStyle cs)
        {
            return GetIconSize(glyph, cs).Width;
        }

        internal int GetIconHeight(GlyphEnum glyph, CellStyle cs)
        {
            return GetIconSize(glyph, cs).Height;
        }

        /// <summary>
        /// Recomputes the changed style's identity and reapplies colour, font and text flags to
        /// each glyph's renderer cached under it. Renderers for other styles are untouched.
        /// </summary>
        private void StyleContext_StyleChanged(object sender, C1.Win.FlexGrid.Util.Styles.StyleEventArgs e)
        {
            CellStyle cs = new CellStyle(e.style);
            Point id = GetStyleID(cs);
            foreach (Dictionary<Point, IconRenderer> rendererBranch in _glyphCache.Values)
            {
                IconRenderer renderer = null;
                if (rendererBranch.TryGetValue(id, out renderer))
                {
                    SetIconRendererProperties(renderer, cs);
                }
            }
        }

        /// <summary>
        /// A null style always yields null. Otherwise the renderer is built from the icon the
        /// indexer resolves at that moment, at the current DPI and styled from cs, then cached
        /// under the glyph and the style identity.
        /// </summary>
        private IconRenderer GetIconRenderer(GlyphEnum glyph, CellStyle cs)
        {
            Dictionary<GlyphEnum, Dictionary<Point, IconRenderer>> cache = _glyphCache;
            Dictionary<Point, IconRenderer> rendererTree = null;
            Point id = Point.Empty;
            IconRenderer renderer = null;

            if (cache.TryGetValue(glyph, out rendererTree))
            {
                if (cs == null)
                    return null;
                id = GetStyleID(cs);
                if (rendererTree.TryGetValue(id, out renderer))
                {
                    return renderer;
                }
                renderer = IconRenderer.CreateRenderer(this[glyph], DeviceDpi);
                SetIconRendererProperties(renderer, cs);
                rendererTree.Add(id, renderer);
                return renderer;
            }

            if (cs == null)
                return null;

            id = GetStyleID(cs);
            renderer = IconRenderer.CreateRenderer(this[glyph], DeviceDpi);
            SetIconRendererProperties(renderer, cs);
            rendererTree = new Dictionary<Point, IconRenderer>();
            rendererTree.Add(id, renderer);
            cache.Add(glyph, rendererTree);
            return renderer;
        }

        /// <summary>
        /// Pairs the hash codes of the style and its parent, or of the style twice when it has no
        /// parent.
        /// </summary>
        private static Point GetStyleID(CellStyle cs)
        {
            Style curr = cs.Style;
            Style root = curr.GetParent();
            root = root != null ? root : curr;
            return new Point(curr.GetHashCode(), root.GetHashCode());
        }

        /// <summary>
        /// Colour always comes from ForeColor. Font renderers also take the style's font and text
        /// format flags, and composite renderers pass the style to each child renderer recursively.
        /// </summary>
        private void SetIconRendererProperties(IconRenderer iconRenderer, CellStyle cs)
        {
            if (iconRenderer == null || cs == null)
                return;

            iconRenderer.Color = cs.ForeColor;
            FontIconRenderer fontIconRenderer = iconRenderer as FontIconRenderer;

            if (fontIconRenderer != null)
            {
                fontIconRenderer.Font = cs.Font;
                fontIconRenderer.TextFormatFlags = StyleContext.GetTextFormatFlags(cs.Style, fontIconRenderer.Text, false);
                return;
            }

            CompositeIconRenderer compositeRenderer = iconRenderer as CompositeIconRenderer;
            if (compositeRenderer == null)
                return;

            foreach (IconRenderer r in compositeRenderer.IconRenderers)
            {
                SetIconRendererProperties(r, cs);
            }
        }

        private C1IconTemplate GetIconTemplate(GlyphEnum glyph)
        {
            // Looks up an IconTemplate property named exactly like the enum member, such as
            // FilteredColumn; if none exists, the result is null and the glyph has no default
            // icon.
            PropertyInfo prop = typeof(IconTemplate).GetProperty(glyph.ToString());
            if (prop == null)
                return null;
            return prop.GetValue(null, null) as C1IconTemplate;
        }

        /// <summary>
        /// Static and shared by all grids; it also serves as the lock object in GetSharedGlyph.
        /// </summary>
        private static Hashtable _sharedGlyphs = new Hashtable();
    }
}
