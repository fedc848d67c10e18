/*
 * Base for markup annotations. It holds the author name, rich text, creation date, subject, a
 * reply or group reference to another markup annotation, and a linked popup. Read loads these from
 * T, RC, CreationDate, IRT, RT, Subj and Popup after the base fields. The setters here only store
 * values and raise no appearance notification. The Popup property keeps both sides linked: it sets
 * the popup's Parent when a popup is attached and clears it when the popup is replaced.
 */
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Documents.Pdf.Annotations
{
    abstract class MarkupAnnotation : AnnotationBase
    {
        /// <summary>
        /// A copy of the base key set plus the markup keys; subclasses copy this set and add their
        /// own.
        /// </summary>
        private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>(AnnotationBase.s_KnownProps) { "T", "Popup", "RC", "CreationDate", "Subj", "IRT", "RT" };


        private string _userName;
        private string _richText;
        private PdfDateTime? _creationDate;
        private string _subject;
        private MarkupAnnotation _referenceAnnotation;
        private AnnotationReferenceType _referenceType;

        private PopupAnnotation _popup;

        public MarkupAnnotation()
        {
            // The author defaults to the USERNAME environment variable, which is null when unset.
            // Read replaces it with T, or with null if T is missing.
            _userName = Environment.GetEnvironmentVariable("USERNAME");
        }

        internal override HashSet<string> GetKnownProps()
        {
            return s_KnownProps;
        }

        internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);
            _userName = pdh.GetString("T", null);
            _richText = pdh.GetString("RC", null);
            _creationDate = pdh.GetDateTime("CreationDate", null);
            // IRT is parsed with the shared annotation parser and kept only as a markup
            // annotation.
            _referenceAnnotation = pdh.GetObject<MarkupAnnotation, AnnotationBase, IPdfDictHolder>(doc, "IRT", AnnotationBase.Parser.Instance);
            // Any RT name other than Group counts as Reply. When RT is absent, the field keeps its
            // current value.
            if (pdh.TryGetName("RT", out var rt, true))
            {
                if (rt == "Group")
                {
                    _referenceType = AnnotationReferenceType.Group;
                }
                else
                {
                    _referenceType = AnnotationReferenceType.Reply;
                }
            }
            _subject = pdh.GetString("Subj", null);
            // Assigned through the property so that the popup's Parent is linked to this
            // annotation.
            Popup = pdh.GetObject<PopupAnnotation, AnnotationBase, IPdfDictHolder>(doc, "Popup", AnnotationBase.Parser.Instance);
        }

        /// <summary>
        /// Gets or sets the UserName of the user who created the markup annotation. 
        /// </summary>
        public string UserName
        {
            get => _userName;
            set
            {
                if (_userName == value)
                {
                    return;
                }
                _userName = value;
            }
        }

        /// <summary>
        /// Redeclared with new to expose the base Opacity publicly.
        /// </summary>
        public new float Opacity
        {
            get => base.Opacity;
            set => base.Opacity = value;
        }

        public string RichText
        {
            get => _richText;
            set
            {
                if (_richText == value)
                {
                    return;
                }
                _richText = value;
            }
        }

        public PdfDateTime? CreationDate
        {
            get => _creationDate;
            set
            {
                if (_creationDate == value)
                {
                    return;
                }
                _creationDate = value;
            }
        }

        public string Subject
        {
            get => _subject;
            set
            {
                if (_subject == value)
                {
                    return;
                }
                _subject = value;
            }
        }

        public MarkupAnnotation ReferenceAnnotation
        {
            get => _referenceAnnotation;
            set
            {
                if (_referenceAnnotation == value)
                {
                    return;
                }
                _referenceAnnotation = value;
            }
        }

        public AnnotationReferenceType ReferenceType
        {
            get => _referenceType;
            set
            {
                if (_referenceType == value)
                {
                    return;
                }
                _referenceType = value;
            }
        }

        public PopupAnnotation Popup
        {
            get => _popup;
            set
            {
                if (_popup == value)
                {
                    return;
                }

                // Detaches the old popup first, so a replaced popup no longer points back at this
                // annotation.
                if (_popup != null)
                {
                    _popup.Parent = null;
                }

                _popup = value;

                if (_popup != null)
                {
                    _popup.Parent = this;
                }
            }
        }

        /// <summary>
        /// Redeclared with new to expose the base Color publicly.
        /// </summary>
        public new Color Color
        {
            get => base.Color;
            set => base.Color = value;
        }
    }
}
