/*
 * Exception keyed by a GcErrorCode: each public constructor looks up the code's category and
 * default message and stores the code, category and message in Data, and the message also backs
 * Message. AddInfo adds caller data and returns the exception, so calls can be chained before a
 * throw. ToString prints every Data entry except the stored message, then the standard exception
 * text.
 */
using System;
using System.Text;

namespace GrapeCity.Data.DataSource.Common.Abstraction.Exceptions
{
    public class GcException : Exception
    {
        private readonly string _message;

        public GcErrorCode ErrorCode { get; }

        /// <summary>
        /// An empty attribute message falls back to base.Message, which differs by constructor: the
        /// runtime's default text for the first one, an empty string for the one taking an inner
        /// exception.
        /// </summary>
        public override string Message => string.IsNullOrEmpty(_message) ? base.Message : _message;

        public GcException AddInfo(string name, object serializableData)
        {
            // A null value is stored as an empty string, and a repeated name overwrites the
            // earlier entry.
            Data[name] = serializableData ?? string.Empty;
            return this;
        }

        public GcException(GcErrorCode errCode)
        {
            ErrorCode = errCode;
            Data["_gcErrorCode"] = errCode;
            var (category, msg) = errCode.GetExtension();
            Data["_gcErrorCategory"] = category;
            Data["_gcErrorMessage"] = msg ?? string.Empty;
            _message = msg ?? string.Empty;
        }

        public GcException(GcErrorCode errCode, Exception innerException) : base("", innerException)
        {
            ErrorCode = errCode;
            Data["_gcErrorCode"] = errCode;
            var (category, msg) = errCode.GetExtension();
            Data["_gcErrorCategory"] = category;
            Data["_gcErrorMessage"] = msg ?? string.Empty;
            _message = msg ?? string.Empty;
        }

        /// <summary>
        /// This constructor leaves _message unset and ErrorCode at its default value, so Message
        /// falls back to base.Message.
        /// </summary>
        protected GcException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (string item in Data.Keys)
            {
                // Skipped because the same text already appears through Message inside
                // base.ToString().
                if (item == "_gcErrorMessage")
                    continue;
                sb.Append($"{item}={Data[item]};\r\n");
            }
            return $"Meta:{sb} \r\n{base.ToString()}";
        }
    }
}
