using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor
{
    /// <summary>
    /// Maps DbType to the CLR type a parameter value takes, and back.
    /// </summary>
    public static class DataTypeHelper
    {
        private static readonly Dictionary<DbType, Type> _types = new Dictionary<DbType, Type>
        {
            { DbType.String, typeof(string) },
            { DbType.Boolean, typeof(bool) },
            { DbType.SByte, typeof(sbyte) },
            { DbType.Byte, typeof(byte) },
            { DbType.Int16, typeof(short) },
            { DbType.UInt16, typeof(ushort) },
            { DbType.Int32, typeof(int) },
            { DbType.UInt32, typeof(uint) },
            { DbType.Int64, typeof(long) },
            { DbType.UInt64, typeof(ulong) },
            { DbType.Decimal, typeof(decimal) },
            { DbType.Single, typeof(float) },
            { DbType.Double, typeof(double) },
            { DbType.DateTime, typeof(DateTime) },
            { DbType.Time, typeof(TimeSpan) },
            { DbType.DateTimeOffset, typeof(DateTimeOffset) },
            { DbType.Guid, typeof(Guid) },
            { DbType.Binary, typeof(byte[]) },
            { DbType.Object, typeof(object) }
        };

        /// <summary>
        /// A DbType with no entry (AnsiString, Date, Currency...) falls back on its nearest: strings
        /// for the text types, DateTime for dates, decimal for money, object otherwise.
        /// </summary>
        public static Type GetTypeFromDbType(DbType dbType)
        {
            if (_types.TryGetValue(dbType, out var type))
            {
                return type;
            }
            switch (dbType)
            {
                case DbType.AnsiString:
                case DbType.AnsiStringFixedLength:
                case DbType.StringFixedLength:
                case DbType.Xml:
                    return typeof(string);
                case DbType.Date:
                case DbType.DateTime2:
                    return typeof(DateTime);
                case DbType.Currency:
                case DbType.VarNumeric:
                    return typeof(decimal);
                default:
                    return typeof(object);
            }
        }

        /// <summary>
        /// An array value (an IN list) takes the DbType of its elements; an unknown type gives Object.
        /// </summary>
        public static DbType GetDbTypeFromType(Type type)
        {
            if (type.IsArray && type != typeof(byte[]))
            {
                type = type.GetElementType();
            }
            var found = _types.FirstOrDefault(p => p.Value == type);
            return found.Value == null ? DbType.Object : found.Key;
        }
    }
}
