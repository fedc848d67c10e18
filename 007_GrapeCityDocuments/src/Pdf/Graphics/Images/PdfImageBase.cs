/*
 * Shared base for stored PDF images. Subclasses supply size, resolution and decoding. This class
 * keeps the structure-parent index and associated files, and adapts the image to IContentItem and
 * to the drawing library's IImage. ToGcBitmap renders with black for unmasked areas and
 * transparent for masked ones. The object itself serves as its cache key.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
    internal abstract class PdfImageBase :
        PdfIndirectSerializableObject, IXObject, IPdfImageEx, IContentItem
    {
        protected int? m_StructParent;

        /// <summary>
        /// Stored images are never inline (inline images are PdfInlineImage, which is not a PdfImageBase).
        /// </summary>
        internal bool IsInlineImage => false;
        protected AssociatedFiles m_AssociatedFiles;

        public abstract GcBitmap GetRenderImage(Color currentUnmaskedColor, Color maskedColor, out bool disposeImage);
        public abstract int Width { get; }
        public abstract int Height { get; }
        public abstract float HorizontalResolution { get; }
        public abstract float VerticalResolution { get; }
        public abstract GcBitmap GetNativeImage(Color currentUnmaskedColor, Color maskedColor);

        protected virtual void SetStructParent(int? value)
        {
            m_StructParent = value;
        }

        /// <summary>
        /// Returns the instance itself, so cache lookups go by this object's equality.
        /// </summary>
        public virtual object GetCacheKey()
        {
            return this;
        }

        /// <summary>
        /// Created on first access, so an image without associated files returns a new empty
        /// AssociatedFiles rather than null.
        /// </summary>
        public AssociatedFiles AssociatedFiles
        {
            get
            {
                if (m_AssociatedFiles == null)
                    m_AssociatedFiles = new AssociatedFiles();
                return m_AssociatedFiles;
            }
        }

        public int? StructParent
        {
            get { return m_StructParent; }
            // Equal values are skipped, so the virtual SetStructParent, which PdfImage overrides
            // with a debug assertion, runs only on a real change.
            set
            {
                if (m_StructParent == value)
                    return;

                SetStructParent(value);
            }
        }

        public virtual bool ImageMask => false;

        public virtual bool InlineImage => false;

        int? IContentItem.StructParent
        {
            get => StructParent;
            set => StructParent = value;
        }

        /// <summary>
        /// Images use the single StructParent; the plural entry always reads null and ignores
        /// writes.
        /// </summary>
        int? IContentItem.StructParents
        {
            get => null;
            set { }
        }

        #region IDisposable

        /// <summary>
        /// Nothing to release here.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #endregion

        #region IImage

        /// <summary>
        /// Always reports not disposed, in line with the empty Dispose.
        /// </summary>
        bool GrapeCity.Documents.Drawing.IImage.Disposed => false;

        GcBitmap GrapeCity.Documents.Drawing.IImage.ToGcBitmap(out bool disposeAfterUse)
        {
            return GetRenderImage(Color.Black, Color.Transparent, out disposeAfterUse);
        }

        #endregion   
    }
}
