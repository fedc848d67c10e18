using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace C1.Win.Input
{
    /// <summary>
    /// Exception for <see cref="C1InputComboBox" />.
    /// </summary>
    [Serializable]
    public class DataSourceException : ApplicationException
    {
        /// <summary>
        /// This is used inside the library to record which object raised the error and the value
        /// that caused it. The public constructors leave both null.
        /// </summary>
        internal DataSourceException(object sender, object value, string message, Exception innerException)
            : base(message, innerException)
        {
            Sender = sender;
            Value = value;
        }

        /// <summary>
        /// Exception with default message.
        /// </summary>
        /// <remarks>You should not use this ctor if you want to use the <see cref="C1.Win.Localizer"/> component.</remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataSourceException()
        {
        }

        /// <summary>
        /// Exception with custom error message.
        /// </summary>
        /// <param name="message">Error message.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataSourceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Exception with custom error message and inner exception.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <param name="innerException">Inner exception.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataSourceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Exception with serialization information.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected DataSourceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the sender, which raised this exception.
        /// </summary>
        public object Sender { get; private set; }

        /// <summary>
        /// Gets the value which causes raised this exception.
        /// </summary>
        public object Value { get; private set; }
    }
}
