/*
 * Models a widget annotation, the on-page part of a form field, on top of the shared annotation
 * base. Read adds the widget-only entries: default appearance, highlighting, the MK dictionary
 * (rotation, border and back colors, button appearance), the A action, the other trigger actions
 * through TriggerEvents, and Q justification. Most setters that change the look call an
 * appearance-change notification, and button-appearance changes reach that notification through an
 * event handler. Rendering and drawing go through the owning field's writer once the widget has a
 * field attached to a document. Otherwise the base rendering is used, or nothing is drawn.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using PdfUtil = GrapeCity.Documents.Pdf.Util.PdfUtil;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Pdf.Annotations
{
    internal class WidgetAnnotation : AnnotationBase
    {
        /// <summary>
        /// Used by ActualJustification when neither the widget nor its field supplies a
        /// justification.
        /// </summary>
        internal const VariableTextJustification c_DefJustification = VariableTextJustification.LeftJustified;
        private const HighlightingMode c_DefHighlighting = HighlightingMode.None;
        private const float c_DefRotationAngle = 0f;

        /// <summary>
        /// Extends the base set of known keys with the entries this class reads, so GetKnownProps
        /// reports them as well as the base ones.
        /// </summary>
        private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>(AnnotationBase.s_KnownProps)
        {
            "Parent", "P", "H", "MK", "A", "DA", "Q"
        };

        /// <summary>
        /// Maps each trigger event to a short key through the base indexer. Activate is the
        /// exception: it is stored in its own field because Read fills it from the A entry
        /// separately from Events.Read.
        /// </summary>
        public class TriggerEvents : GrapeCity.Documents.Pdf.TriggerEvents
        {
            private const string c_MouseEnter = "E",
                c_MouseLeave = "X",
                c_MouseDown = "D",
                c_MouseUp = "U",
                c_Enter = "Fo",
                c_Leave = "Bl",
                c_AnnotationPageOpened = "PO",
                c_AnnotationPageClosed = "PC",
                c_AnnotationPageShow = "PV",
                c_AnnotationPageHide = "PI";

            /// <summary>
            /// Holds the ten keys used by the event properties below; GetAllowedEventNames returns
            /// this set.
            /// </summary>
            private static readonly HashSet<string> s_AllowedEventNames = new HashSet<string>
            {
                c_MouseEnter,
                c_MouseLeave,
                c_MouseDown,
                c_MouseUp,
                c_Enter,
                c_Leave,
                c_AnnotationPageOpened,
                c_AnnotationPageClosed,
                c_AnnotationPageShow,
                c_AnnotationPageHide,
            };

            private WidgetAnnotation _owner;

            /// <summary>
            /// Written directly by WidgetAnnotation.Read, bypassing the Activate setter.
            /// </summary>
            internal ActionBase mi_Activate;

            internal TriggerEvents(WidgetAnnotation owner)
            { 
                this._owner = owner;
            }

            protected override void OnActionChanged(string propName)
            {
                base.OnActionChanged(propName);
            }

            internal override HashSet<string> GetAllowedEventNames()
            {
                return s_AllowedEventNames;
            }

            public ActionBase Activate
            {
                get
                {
                    return mi_Activate;
                }
                set
                {
                    if (mi_Activate == value)
                        return;
                    mi_Activate = value;
                }
            }

            public ActionBase MouseEnter
            {
                get
                {
                    return this[c_MouseEnter];
                }
                set
                {
                    this[c_MouseEnter] = value;
                }
            }

            public ActionBase MouseLeave
            {
                get
                {
                    return this[c_MouseLeave];
                }
                set
                {
                    this[c_MouseLeave] = value;
                }
            }

            public ActionBase MouseDown
            {
                get
                {
                    return this[c_MouseDown];
                }
                set
                {
                    this[c_MouseDown] = value;
                }
            }

            public ActionBase MouseUp
            {
                get
                {
                    return this[c_MouseUp];
                }
                set
                {
                    this[c_MouseUp] = value;
                }
            }

            public ActionBase Enter
            {
                get
                {
                    return this[c_Enter];
                }
                set
                {
                    this[c_Enter] = value;
                }
            }

            public ActionBase Leave
            {
                get
                {
                    return this[c_Leave];
                }
                set
                {
                    this[c_Leave] = value;
                }
            }

            public ActionBase AnnotationPageOpened
            {
                get
                {
                    return this[c_AnnotationPageOpened];
                }
                set
                {
                    this[c_AnnotationPageOpened] = value;
                }
            }

            public ActionBase AnnotationPageClosed
            {
                get
                {
                    return this[c_AnnotationPageClosed];
                }
                set
                {
                    this[c_AnnotationPageClosed] = value;
                }
            }

            public ActionBase AnnotationPageShow
            {
                get
                {
                    return this[c_AnnotationPageShow];
                }
                set
                {
                    this[c_AnnotationPageShow] = value;
                }
            }

            public ActionBase AnnotationPageHide
            {
                get
                {
                    return this[c_AnnotationPageHide];
                }
                set
                {
                    this[c_AnnotationPageHide] = value;
                }
            }
        }

        private string _defaultAppearanceString;
        private int? _justification;
        private HighlightingMode _highlighting;
        private float _rotationAngle;
        private Color _backColor = Color.Transparent;
        private TriggerEvents _events;
        private ButtonAppearance _buttonAppearance;

        private AcroForms.Field _field;

        /// <summary>
        /// A new widget is printable and starts with a black border whose style name is empty. The
        /// ButtonAppearance subscription turns its changes into appearance invalidation. Events is
        /// created last, with this widget as owner.
        /// </summary>
        public WidgetAnnotation()
        {
            this.Flags |= AnnotationFlags.Print;
            this.Border.mi_StyleName = string.Empty;
            this.Border.mi_Color = Color.Black;
            this._buttonAppearance = new ButtonAppearance();
            this._buttonAppearance.PropertyChanged += OnButtonAppearanceChanged;
            this._events = new TriggerEvents(this);
        }

        public WidgetAnnotation(Page page, RectangleF rect)
            : this()
        {
            // Chains to the parameterless constructor first, so the defaults above are in place
            // before Rect and Page are set.
            this.Rect = rect;
            this.Page = page;
        }

        /// <summary>
        /// Any property change on ButtonAppearance counts as an appearance change of the widget.
        /// </summary>
        private void OnButtonAppearanceChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.OnPropertyAffectingAppearanceChanged();
        }

        private void OnBorderPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyName)
        {
            this.OnPropertyAffectingAppearanceChanged();
        }

        internal override HashSet<string> GetKnownProps()
        {
            return s_KnownProps;
        }

        internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);

            // Runs after base.Read, so the base annotation entries are already read; DA stays null
            // when absent.
            this._defaultAppearanceString = pdh.GetString("DA", null);
            this._highlighting = ReadHighlightingMode(pdh, "H", c_DefHighlighting);

            // Without an MK dictionary the border color becomes transparent, replacing the black
            // set by the constructor. With MK, a missing BC or BG also gives transparent, and a
            // missing R gives 0.
            if (pdh.TryGetDict("MK", out var mk))
            {
                this._rotationAngle = mk.GetFloat("R", 0f);
                this.Border.mi_Color = mk.GetColor("BC", Color.Transparent);
                this._backColor = mk.GetColor("BG", Color.Transparent);
                this._buttonAppearance.Read(doc, mk);
            }
            else
            {
                this.Border.mi_Color = Color.Transparent;
            }

            // The A action goes through ActionBase.Parser, so its Next chain is read too; the
            // remaining trigger actions are then read by Events.
            this._events.mi_Activate = pdh.GetObject<ActionBase>(doc, "A", ActionBase.Parser.Instance);
            this._events.Read(doc, pdh);

            // Q is kept as a nullable int so that a missing entry stays distinct from
            // LeftJustified: no Q gives null, and ActualJustification then asks the field.
            this._justification = pdh.GetInt("Q", null);
        }

        internal override string GetPdfType()
        {
            return "Widget";
        }

        internal override FormXObject GetRenderFormXObject()
        {
            // Without a field, or with a field not attached to a document, the base render object
            // is used; otherwise the field's writer builds it.
            if (this._field == null || this._field.Doc == null)
                return base.GetRenderFormXObject();

            var w = _field.GetWriter();
            return w.GetAnnotationRenderFromXObject(_field, this);
        }

        internal override void Draw(C1Graphics graphics, System.Numerics.Matrix3x2 m
            , System.Numerics.Matrix3x2 mNoRotate
            )
        {
            // Draws only when the field is attached to a document; otherwise the call does
            // nothing. The transform is set to m for the writer and then put back, so later
            // drawing on the same graphics is unaffected.
            if (this._field != null && this._field.Doc != null)
            {
                var writer = _field.GetWriter();
                var old = graphics.GetTransform();
                graphics.SetTransform(m);
                writer.DrawAnnotation(graphics, this._field, this);
                graphics.SetTransform(old);
            }
        }

        public CheckStyle? CheckStyle
        {
            get
            {
                // Looks up the button appearance caption in FieldWriter's table; a caption with no
                // entry gives null.
                if (FieldWriter.s_StringToCheckStyle.TryGetValue(_buttonAppearance.Caption, out var style))
                    return style;
                return null;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                if (FieldWriter.s_CheckStyleToString.TryGetValue(value.Value, out var caption))
                    _buttonAppearance.Caption = caption;
                else
                    throw new ArgumentException();
            }
        }

        public string DefaultAppearanceString
        {
            get { return this._defaultAppearanceString; }
            set
            {
                if (this._defaultAppearanceString == value)
                    return;
                this._defaultAppearanceString = value;
                OnAppearancePropertyChanged();
            }
        }

        public VariableTextJustification? Justification
        {
            get
            {
                var val = this._justification;
                if (!val.HasValue)
                    return null;
                return (VariableTextJustification)val.GetValueOrDefault();
            }
            set
            {
                // Compared as int?, so setting null after a value, or a value after null, counts
                // as a change.
                if (this._justification == (int?)value)
                    return;
                this._justification = (int?)value;
                OnPropertyAffectingAppearanceChanged();
            }
        }

        public VariableTextJustification ActualJustification
        {
            get
            {
                // Resolution order is the widget's Q, then the field's ActualJustification, then
                // LeftJustified; with no Q and no field the result is LeftJustified.
                if (this._justification != null)
                    return (VariableTextJustification)this._justification;
                if (this.Field == null)
                    return c_DefJustification;
                return this.Field.ActualJustification;
            }
        }

        public new string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        public AcroForms.Field Field
        {
            get
            {
                return this._field;
            }
            // Only code in the same assembly can attach a field, and setting it raises no
            // appearance notification.
            internal set
            {
                this._field = value;
            }
        }

        public HighlightingMode Highlighting
        {
            get
            {
                return this._highlighting;
            }
            set
            {
                if (this._highlighting == value)
                    return;
                this._highlighting = value;
            }
        }

        public new Border Border
        {
            get
            {
                return base.Border;
            }
            set
            {
                base.Border = value;
            }
        }

        internal float RotationAngle
        {
            get
            {
                return this._rotationAngle;
            }
            set
            {
                // The equality check comes before validation, so assigning the current value never
                // throws. Any multiple of 90 passes, including negatives and values above 360: 270
                // and -90 are accepted, while 45 throws.
                if (this._rotationAngle == value)
                    return;
                if (value % 90 != 0f)
                    throw new ArgumentException("The value must be a multiple of 90.");
                this._rotationAngle = value;
                OnPropertyAffectingAppearanceChanged();
            }
        }

        public Color BackColor
        {
            get
            {
                return this._backColor;
            }
            set
            {
                if (this._backColor == value)
                    return;
                this._backColor = value;
                OnPropertyAffectingAppearanceChanged();
            }
        }

        /// <summary>
        /// Has no setter, so it returns the instance created in the constructor, which Read fills.
        /// </summary>
        public TriggerEvents Events
        {
            get
            {
                return this._events;
            }
        }

        /// <summary>
        /// Get-only, so it returns the instance the constructor subscribed to.
        /// </summary>
        public new ButtonAppearance ButtonAppearance
        {
            get
            {
                return this._buttonAppearance;
            }
        }

        public bool LockedContents
        {
            get
            {
                // Tests a single bit of Flags; the setter sets or clears only that bit and leaves
                // the others, such as Print, unchanged.
                return (this.Flags & AnnotationFlags.LockedContents) != 0;
            }
            set
            {
                if (value)
                {
                    this.Flags |= AnnotationFlags.LockedContents;
                }
                else
                {
                    this.Flags &= ~AnnotationFlags.LockedContents;
                }
            }
        }
    }
}
