// Stand-in for C1.JsonNet's JsonAttribute: marks a property written into a control's client options.
using System;

namespace C1.JsonNet
{
    /// <summary>
    /// Writes the property into the control's options even where it is hidden from editors or
    /// holds its default value; the number is its place among the options.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class JsonAttribute : Attribute
    {
        /// <summary>
        /// Creates the attribute with the property's place among the options.
        /// </summary>
        public JsonAttribute(int order)
        {
            Order = order;
        }

        /// <summary>
        /// Gets the property's place among the options.
        /// </summary>
        public int Order { get; private set; }
    }
}
