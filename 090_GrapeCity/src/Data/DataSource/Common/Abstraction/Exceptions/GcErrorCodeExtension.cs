/*
 * Error codes get a category and a default message through an attribute on each GcErrorCode field,
 * and reflection reads them back so GcException can fill itself from a code alone.
 */
using System;
using System.Reflection;

namespace GrapeCity.Data.DataSource.Common.Abstraction.Exceptions
{

    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class ErrorCodeExtAttributeAttribute : Attribute
    {
        public string DefaultMessage { get; }
        public GcErrorCategory Category { get; }
        public ErrorCodeExtAttributeAttribute(GcErrorCategory category, string message)
        {
            Category = category;
            DefaultMessage = message;
        }
    }

    public static class GcErrorCodeExtension
    {
        public static (GcErrorCategory, string) GetExtension(this GcErrorCode code)
        {
            // The field is found by enum name, so a value that is not exactly one named member
            // finds no field, and a member without the attribute gives a null attribute; either
            // case throws NullReferenceException below.
            var filedInfo = typeof(GcErrorCode).GetField(code.ToString());
            var atts = filedInfo.GetCustomAttribute<ErrorCodeExtAttributeAttribute>(false);
            return (atts.Category, atts.DefaultMessage);
        }
    }
}
