using System;

namespace C1.FlexPivot.Internal
{
    /// <summary>
    /// Type helpers of the engine.
    /// </summary>
    public static class Types
    {
        /// <summary>
        /// True for the numeric types (and their nullable forms); enums count as their underlying numeric type.
        /// </summary>
        public static bool IsNumeric(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
            }
            return false;
        }
    }
}
