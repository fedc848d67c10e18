/*
 * Represents a hide action: the H flag chooses hide or show, and the T entry names the linked
 * objects, either as one value or as an array. Text entries go straight into LinkedObjects.
 * References are resolved through the parser's reference registration: an annotation is added as
 * is, a form field adds all of its widgets, and anything else is logged as a warning.
 */
#nullable disable
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using PdfUtil = GrapeCity.Documents.Pdf.Util.PdfUtil;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Pdf.Actions
{
    internal class ActionHide : ActionBase
    {
        internal const bool c_DefHide = true;

        /// <summary>
        /// Mixes element types: it may hold strings read from T, annotations, and the widgets of
        /// referenced fields.
        /// </summary>
        private List<object> _linkedObjects = new List<object>();
        private bool _hide = c_DefHide;

        public ActionHide()
        {
        }

        public List<object> LinkedObjects
        {
            get
            {
                return this._linkedObjects;
            }
            set
            {
                if (this._linkedObjects == value)
                    return;
                this._linkedObjects = value;
            }
        }

        // 12.6.4.10 Hide Action
        // "This flag shall indicate whether to hide the linked object (TRUE) or show the linked object (FALSE)."
        public bool Hide
        {
            get
            {
                return _hide;
            }
            set
            {
                if (this._hide == value)
                    return;
                this._hide = value;
            }
        }

        private void ReadLinkedObject(PdfDocument doc, object obj)
        {
            if (PdfUtil.TryAsString(obj, out var partialValue))
            {
                _linkedObjects.Add(partialValue.AsString());
                return;
            }

            if (obj is PdfRef objRef)
            {
                // The object is added inside the registered callback rather than here, so for a
                // reference the list changes only when the parser invokes that callback with the
                // resolved object.
                doc.Parser.RegisterObjectReference(objRef.RefID, (obj_) =>
                {
                    if (obj_ is AnnotationBase a)
                        _linkedObjects.Add(a);
                    else if (obj_ is GrapeCity.Documents.Pdf.AcroForms.Field f)
                        this._linkedObjects.AddRange(f.Widgets);
                    else
                        PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, string.Format(Strings.UnsupportedObjectInActionHide, PdfUtil.FormatValue(obj_))));
                });
            }
            else
                PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, string.Format(Strings.UnsupportedObjectInActionHide, PdfUtil.FormatValue(obj))));
        }

        private protected override void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);
            // H defaults to true, so an action with no H entry hides its targets.
            _hide = pdh.GetBool("H", c_DefHide);

            if (pdh.Value.TryGetValue("T", out var vTarget))
            {
                // An array is walked element by element; any other single value is handled as one
                // target, so a single string in T adds one string.
                if (vTarget is IPdfArrayHolder vTargetArray)
                {
                    foreach (var v in vTargetArray.Value)
                        this.ReadLinkedObject(doc, v);
                }
                else
                    this.ReadLinkedObject(doc, vTarget);
            }
        }
    }
}
