using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The exception that is thrown when the character string can not be parsed.
    /// </summary>
    public class ExpressionException : Exception
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="ExpressionException"/> class.
        /// </summary>
        /// <param name="message">The message to put in exception's message property.</param>
        public ExpressionException(string message)
            : base(message)
        {
        }
    }
}
