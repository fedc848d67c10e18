using System;
using System.Runtime.Serialization;

namespace C1.Win.Input
{
    /// <summary>
    /// Exception for <see cref="C1InputComboBox"/>.
    /// </summary>
    [Serializable]
    public class ValidationException : ApplicationException
    {
        /// <summary>
        /// This is used inside the library to carry the sender, the reason, the text and the value
        /// that failed. The public constructors leave these null, apart from Reason.
        /// </summary>
        internal ValidationException(object sender, ErrorReason reason, string text, object value, string message, Exception innerException) : base(message, innerException)
        {
            this.Sender = sender;
            this.Reason = reason;
            this.Text = text;
            this.Value = value;
        }

        /// <summary>
        /// Exception with default message.
        /// </summary>
        /// <remarks>You should not use this ctor if you want to use the <see cref="C1.Win.Localizer"/> component.</remarks>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ValidationException() {
            // Reason is set to None explicitly, because these constructors have no failure details
            // to record.
            Reason = ErrorReason.None;
        }

        /// <summary>
        /// Exception with custom error message.
        /// </summary>
        /// <param name="message">Error message.</param>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ValidationException(string message) : base(message) { Reason = ErrorReason.None; }

        /// <summary>
        /// Exception with custom error message and inner exception.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <param name="innerException">Inner exception.</param>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ValidationException(string message, Exception innerException) : base(message, innerException) {
            // Sender, Text and Value stay null here. Only Reason gets a defined value.
            Reason = ErrorReason.None;
        }
        
        /// <summary>
        /// Exception with serialization information.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected ValidationException(SerializationInfo info, StreamingContext context) : base(info, context) {
            // Sender, Text and Value are not read back from the serialization info, so after
            // deserializing they are null and Reason is None.
            Reason = ErrorReason.None;
        }

        /// <summary>
        /// Gets the sender raising this exception.
        /// </summary>
        public object Sender { get; private set; }

        /// <summary>
        /// Gets the reason of been raised this exception.
        /// </summary>
        public ErrorReason Reason { get; private set; }

        /// <summary>
        /// Gets the textual representation of an object.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Gets the current value in <see cref="C1InputComboBox" />.
        /// </summary>
        public object Value { get; private set; }
    }
}
