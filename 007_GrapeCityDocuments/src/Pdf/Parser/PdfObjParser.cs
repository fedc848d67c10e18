using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Parser
{
    // Parses a PDF object that has type TBase (that is, PdfObject, Field etc).
    internal abstract class PdfObjParser<TBase, TValue> where TBase : class, IPdfIndirectSerializableObject
    {

        /// <summary>
        /// Overriden in derived classes to create objects from prepared values.
        /// </summary>
        protected abstract bool TryParse(PdfParser parser, TValue value, out TBase obj);

        // The specified object was resolved and parsed, and must be either null or assignable to TResult.
        // TResult is the type from the Parse method call, and can be different from the type of the object itself,
        // that is TBase. For example, we can call PdfParser.Parse<Field>(), but the object itself is a Widget 
        // (since it doesn't belong to the AcroForm.Fields collection).
        // In this case, we need to get the Widget from the field and convert it to the Field type.
        private TResult checkParsedObject<TResult>(PdfParser parser, PdfObjID objID, object v)
            where TResult : class, TBase
        {
            // When TResult is a widget type, a parsed Field stands in for its first widget, so a
            // field merged with its widget can be returned as the widget. A field with no widgets
            // falls through to the plain type check below.
            if (typeof(TResult).IsAssignableFrom(typeof(WidgetAnnotation)))  // TResult is Widget
            {
                if (v is Field f && f.Widgets.Count > 0)
                {
                    return f.Widgets[0] as TResult;
                }
            }

            // Any other mismatch is logged rather than thrown, so one badly typed reference yields
            // null instead of failing the whole document.
            if (v is TResult res)
            {
                return res;
            }

            PdfDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Warning, string.Format(Strings.Parser_InvalidTypeOfReferencedObject, objID, v.GetType(), typeof(TResult))));
            return null;
        }

        private bool checkValue(PdfParser parser, object v, out TValue typedValue)
        {
            // The check uses the runtime type of v, so v must not be null here; a null direct
            // value would throw before anything is logged.
            if (typeof(TValue).IsAssignableFrom(v.GetType()))
            {
                typedValue = (TValue)v;
                return true;
            }

            PdfDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Warning, string.Format(Strings.Parser_InvalidValue, v.GetType().FullName, typeof(TBase).FullName)));
            typedValue = default(TValue);
            return false;
        }

        /// <summary>
        /// Creates an item subtype that inherits from TBase and has value specified in the the PDF fragment.
        /// </summary>
        /// <param name="value">The value of the item: PdfRef, PdfObject, TValue (like PdfNumber).</param>
        /// <returns>The item, or null if the value is not specified or refers to another type.</returns>
        /// TResult is the type to which to convert the parsed object, and can be different from the type of the object itself,
        /// that is TBase. For example, we can call PdfParser.Parse<Field>(), but the object itself is a Widget 
        /// (since it doesn't belong to the AcroForm.Fields collection).
        public TResult Parse<TResult>(PdfParser parser, object value) where TResult : class, TBase
        {
            // Every path below falls through to EndOperation, so the log's begin/end pairs stay
            // balanced; an early return added here would leave an operation open.
            PdfDocument.ParserLog?.BeginParseValue(typeof(TBase), value);

            TResult result;

            object v; // parsed object
            if (value is PdfRef pr)
            {
                // Objects already read are reused from the parser's cache, so two references to
                // one object yield the same instance.
                if ((v = parser.GetParsedObject(pr.RefID)) != null)
                {
                    result = checkParsedObject<TResult>(parser, pr.RefID, v);
                }
                else
                {
                    if (pr.TryGetReferencedObj(out var po))
                    {
                        result = processValueObject(po);
                    }
                    else
                    {
                        // A reference that cannot be resolved gives null silently, without a log
                        // entry.
                        result = null;
                    }
                }
            }
            else if (value is PdfObject po)
            {
                if ((v = parser.GetParsedObject(po.ObjID)) != null)
                {
                    result = checkParsedObject<TResult>(parser, po.ObjID, v);
                }
                else
                {
                    result = processValueObject(po);
                }
            }
            else if (!checkValue(parser, value, out TValue v2)) // direct value
            {
                result = null;
            }
            else
            {
                // A direct value has no object ID, so its item is never cached and each occurrence
                // creates a new instance.
                if (TryParse(parser, v2, out TBase item))
                {
                    item.Loaded(parser.Doc);
                    // The item is already Loaded even when the cast fails, so a mismatch still
                    // leaves a loaded object that the caller never receives.
                    result = item as TResult;
                    if (result == null)
                    {
                        PdfDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Warning, string.Format(Strings.Parser_InvalidTypeOfConvertedObject, value, item.GetType(), typeof(TResult))));
                    }
                }
                else
                {
                    PdfDocument.ParserLog?.AddItem(new Log.LogEntryInvalidValueType(value, typeof(TBase)));
                    result = null;
                }
            }

            PdfDocument.ParserLog?.EndOperation();
            return result;

            // Gets the item for indirect values (PdfObjects and items inside other arrays).
            TResult processValueObject(PdfObject p)
            {
                // Stream, dictionary and array objects are passed to TryParse as the object
                // itself; any other object is unwrapped to its underlying value first.
                object v = p is PdfStreamObject || p is PdfDictObject || p is PdfArrayObject ? p : p.GetValue();

                if (!checkValue(parser, v, out TValue v2))
                {
                    return null;
                }

                // The flag is set before TryParse and is still set while nested references are
                // parsed, so reaching the same ID again means a cycle. This overload can only log
                // it and return null.
                if (parser.GetObjectParsing(p.ObjID))
                {
                    PdfDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Warning, $"Circular reference to object [{p.ObjID}]."));
                    return null;
                }

                // Set before TryParse so that a reference back to this object from inside its own
                // content is detected as circular.
                parser.SetObjectParsing(p.ObjID, true);
                // Note. We don't define the type for the parsed references.
                // When the item is created, PdfParser sets the correct type (like Field) implicitly.
                if (TryParse(parser, v2, out TBase item))
                {
                    // The item is cached before Loaded is called, so lookups made during Loaded
                    // already find it.
                    parser.SetParsedObject(p.ObjID, item);
                    item.Loaded(parser.Doc);
                    return checkParsedObject<TResult>(parser, p.ObjID, item);
                }
                else
                {
                    // The flag is cleared only on failure, so a later attempt can retry this
                    // object; after success the cache entry takes precedence.
                    parser.SetObjectParsing(p.ObjID, false);
                    PdfDocument.ParserLog?.AddItem(new Log.LogEntryInvalidValueType(v, typeof(TBase)));
                    return null;
                }
            }
        }

        /// <summary>
        /// Callback form of Parse: the result is delivered through setParsedValueMethod rather than
        /// returned, so a circular reference can be resolved later instead of becoming null.
        /// </summary>
        public void Parse<TResult>(PdfParser parser, object value, PdfParser.SetReferenceDelegate setParsedValueMethod)
            where TResult : class, TBase
        {
            PdfDocument.ParserLog?.BeginParseValue(typeof(TBase), value);

            object v; // parsed object
            if (value is PdfRef pr)
            {
                if ((v = parser.GetParsedObject(pr.RefID)) != null)
                {
                    setParsedValueMethod(checkParsedObject<TResult>(parser, pr.RefID, v));
                }
                else
                {
                    if (pr.TryGetReferencedObj(out var po))
                    {
                        // processValueObject calls setParsedValueMethod itself, possibly only
                        // later, so it is not called again here.
                        processValueObject(po);
                    }
                    else
                    {
                        setParsedValueMethod(null);
                    }
                }
            }
            else if (value is PdfObject po)
            {
                if ((v = parser.GetParsedObject(po.ObjID)) != null)
                {
                    setParsedValueMethod(checkParsedObject<TResult>(parser, po.ObjID, v));
                }
                else
                {
                    processValueObject(po);
                }
            }
            else if (!checkValue(parser, value, out TValue v2)) // direct value
            {
                setParsedValueMethod(null);
            }
            else
            {
                if (TryParse(parser, v2, out TBase item))
                {
                    item.Loaded(parser.Doc);
                    TResult item2 = item as TResult;
                    if (item2 == null)
                    {
                        PdfDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Warning, string.Format(Strings.Parser_InvalidTypeOfConvertedObject, value, item.GetType(), typeof(TResult))));
                    }
                    setParsedValueMethod(item2);
                }
                else
                {
                    PdfDocument.ParserLog?.AddItem(new Log.LogEntryInvalidValueType(value, typeof(TBase)));
                    setParsedValueMethod(null);
                }
            }

            PdfDocument.ParserLog?.EndOperation();

            // Gets the item for indirect values (PdfObjects and items inside other arrays).
            void processValueObject(PdfObject p)
            {
                object v = p is PdfStreamObject || p is PdfDictObject || p is PdfArrayObject ? p : p.GetValue();

                if (!checkValue(parser, v, out TValue v2))
                {
                    setParsedValueMethod(null);
                    return;
                }

                if (parser.GetObjectParsing(p.ObjID))
                {
                    // Instead of logging a cycle, the callback is registered with the parser,
                    // which can assign the object once its parse finishes. Nothing is set at this
                    // point.
                    parser.RegisterObjectReference(p.ObjID, setParsedValueMethod);
                    return;
                }

                parser.SetObjectParsing(p.ObjID, true);
                // Note. We don't define the type for the parsed references.
                // When the item is created, PdfParser sets the correct type (like Field) implicitly.
                if (TryParse(parser, v2, out TBase item))
                {
                    parser.SetParsedObject(p.ObjID, item);
                    item.Loaded(parser.Doc);
                    setParsedValueMethod(checkParsedObject<TResult>(parser, p.ObjID, item));
                }
                else
                {
                    parser.SetObjectParsing(p.ObjID, false);
                    // The callback gets null before the failure is logged; the order of these two
                    // steps is not significant for the result.
                    setParsedValueMethod(null);
                    PdfDocument.ParserLog?.AddItem(new Log.LogEntryInvalidValueType(v, typeof(TBase)));
                }
            }
        }
    }
}
