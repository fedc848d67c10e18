using System;

namespace C1.Win.Input
{
    /// <summary>
    /// Decides whether a type is one of the built-in numeric primitives by its TypeCode.
    /// </summary>
    static class TypeEx
    {
        internal static bool IsNumericType(this Type type)
        {
            // GetTypeCode reports an enum by its underlying integer type, so enum types count as
            // numeric. A null type gives TypeCode.Empty and returns false. Char and Boolean return
            // false.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.SByte:
                case TypeCode.Single:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return true;

                default:
                    return false;
            }
        }
    }
}
