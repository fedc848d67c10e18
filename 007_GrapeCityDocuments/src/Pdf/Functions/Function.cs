/*
 * Base for PDF function objects. The nested parser reads the FunctionType entry from a dictionary
 * or stream, creates the matching subclass and lets its Read fill Domain and Range. Callers then
 * ask GetCalculator for an object that maps input values to a given number of outputs. The first
 * request checks Range against that count and caches the result, or null, for the object's
 * lifetime. Subclasses supply the actual calculation by overriding CreateCalculator.
 */
using System;
using GrapeCity.Documents.Pdf.Functions;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Functions
{
    internal abstract class Function : PdfIndirectSerializableObject
    {
        #region Object model

        /// <summary>
        /// Domain holds min/max pairs, so the input count is half its length; e.g. Domain [0 1 0 1]
        /// gives 2. A missing, empty or odd-length Domain gives -1.
        /// </summary>
        public int InCount
        {
            get
            {
                if (_domain == null || _domain.Length == 0 || _domain.Length % 2 != 0)
                    return -1;
                return _domain.Length / 2;
            }
        }

        public float[] Domain
        {
            get { return _domain; }
            set { _domain = value; }
        }

        public float[] Range
        {
            get { return _range; }
            set { _range = value; }
        }

        float[] _domain;
        float[] _range;

        public interface ICalculator
        {
            void Calculate(float[] inValues, int inValuesOffset, float[] outValues, int outValuesOffset, int outCount);
        }

        /// <summary>
        /// Builds the calculator only once. An odd-length Range, or a Range with fewer than
        /// outCount pairs, logs an entry and yields null; an absent or empty Range skips both
        /// checks. The flag is set before the checks, so a failure is remembered and later calls
        /// return null without logging again. Later calls also return the first result whatever
        /// outCount they pass.
        /// </summary>
        public ICalculator GetCalculator(int outCount)
        {
            if (!_calculatorInitialized)
            {
                _calculatorInitialized = true;
                if (Range != null && Range.Length > 0)
                {
                    if (Range.Length % 2 != 0)
                    {
                        PdfDocument.ParserLog?.AddItem(new LogEntryInvalidObjectContent(this, "Invalid Range."));
                        return null;
                    }

                    // Each output needs one min/max pair; e.g. a Range of 6 numbers allows up to 3
                    // outputs, so an outCount of 4 fails here.
                    if (outCount > Range.Length / 2)
                    {
                        PdfDocument.ParserLog?.AddItem(new LogEntryInvalidObjectContent(this, $"Function can not be used to calculate {outCount} output values."));
                        return null;
                    }
                }

                _calculator = CreateCalculator(outCount);
            }
            return _calculator;
        }

        ICalculator _calculator;
        bool _calculatorInitialized;

        #endregion Object model

        #region Parsing

        internal class Parser : PdfObjParser<Function, IPdfDictHolder>
        {
            /// <summary>
            /// Chooses the subclass by the integer FunctionType entry; a missing entry reads as -1,
            /// matches no case and makes parsing fail. pso is null unless the holder is a stream
            /// object, and it is handed on to Read.
            /// </summary>
            protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out Function obj)
            {
                var pso = value as PdfStreamObject;
                switch ((FunctionType)value.GetInt("FunctionType", -1))
                {
                    case FunctionType.Sampled:
                        obj = new FunctionSampled();
                        break;

                    case FunctionType.ExponentialInterpolation:
                        obj = new FunctionExponentialInterpolation();
                        break;

                    case FunctionType.Stitching:
                        obj = new FunctionStitching();
                        break;

                    case FunctionType.PostScriptCalculator:
                        obj = new FunctionPostScript();
                        break;

                    default:
                        obj = null;
                        return false;
                }

                obj.Read(parser.Doc, value, pso);
                return true;
            }

            public static readonly Parser Instance = new Parser();
        }

        /// <summary>
        /// Subclasses override this to read their own entries; the base reads only the optional
        /// Domain and Range arrays.
        /// </summary>
        internal virtual void Read(PdfDocument doc, IPdfDictHolder pdh, PdfStreamObject pso)
        {
            pdh.TryGetFloatArray("Domain", out _domain, false);
            pdh.TryGetFloatArray("Range", out _range, false);
        }

        public abstract FunctionType GetFunctionType();

        /// <summary>
        /// Default for function types that have no calculator: it logs a not-implemented entry and
        /// returns null, which GetCalculator then caches.
        /// </summary>
        private protected virtual ICalculator CreateCalculator(int outCount)
        {
            PdfDocument.ParserLog?.AddItem(new LogEntryObjectNotImplemented(this));
            return null;
        }

        #endregion Parsing
    }
}
