/*
 * Registry mapping CLR types to an IGcDataType that carries a GcSqlType code, a converter into the
 * type and a comparer that puts null and DBNull first. The static constructor fills the table
 * once, and the four getters look a type up in it, so a type not listed, a nullable value type
 * such as int? among them, makes them throw KeyNotFoundException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common
{
    public class GcDataTypes
    {
        public static Dictionary<Type, IGcDataType> Mappings { get; private set; } =
            new Dictionary<Type, IGcDataType>();

        static GcDataTypes()
        {
            Mappings.Add(typeof(object), new GcDataType<object>((int) GcSqlType.GC_TYPE_OTHER));
            Mappings.Add(typeof(string), new GcDataType<string>((int) GcSqlType.GC_TYPE_STRING));
            Mappings.Add(typeof(bool), new GcDataType<bool>((int) GcSqlType.GC_TYPE_BOOLEAN));
            Mappings.Add(typeof(sbyte), new GcDataType<sbyte>((int) GcSqlType.GC_TYPE_BYTE));
            Mappings.Add(typeof(byte), new GcDataType<byte>((int) GcSqlType.GC_TYPE_BYTE_UNS));
            Mappings.Add(typeof(char), new GcDataType<char>((int) GcSqlType.GC_TYPE_CHAR));
            Mappings.Add(typeof(short), new GcDataType<short>((int) GcSqlType.GC_TYPE_SHORT));
            Mappings.Add(typeof(ushort), new GcDataType<ushort>((int) GcSqlType.GC_TYPE_SHORT_UNS));
            Mappings.Add(typeof(int), new GcDataType<int>((int) GcSqlType.GC_TYPE_INT));
            Mappings.Add(typeof(uint), new GcDataType<uint>((int) GcSqlType.GC_TYPE_INT_UNS));
            Mappings.Add(typeof(long), new GcDataType<long>((int) GcSqlType.GC_TYPE_LONG));
            Mappings.Add(typeof(ulong), new GcDataType<ulong>((int) GcSqlType.GC_TYPE_LONG_UNS));
            Mappings.Add(typeof(decimal), new GcDataType<decimal>((int) GcSqlType.GC_TYPE_DECIMAL));
            Mappings.Add(typeof(float), new GcDataType<float>((int) GcSqlType.GC_TYPE_FLOAT));
            Mappings.Add(typeof(double), new GcDataType<double>((int) GcSqlType.GC_TYPE_DOUBLE));
            Mappings.Add(typeof(DateTime), new GcDataType<DateTime>((int) GcSqlType.GC_TYPE_TIME));
            Mappings.Add(typeof(TimeSpan), new GcDataType<TimeSpan>((int) GcSqlType.GC_TYPE_TIME_SPAN));
            Mappings.Add(typeof(DateTimeOffset), new GcDataType<DateTimeOffset>((int) GcSqlType.GC_TYPE_TIME_OFFSET));
            Mappings.Add(typeof(Guid), new GcDataType<Guid>((int) GcSqlType.GC_TYPE_UUID));
            Mappings.Add(typeof(Byte[]), new GcDataType<byte[]>((int) GcSqlType.GC_TYPE_BYTE_BYTES));
        }

        public static Func<object, object> GetConverter<T>()
        {
            return Mappings[typeof(T)].EnsureChangeType;
        }

        public static Func<object, object> GetConverter(Type type)
        {
            return Mappings[type].EnsureChangeType;
        }

        public static IComparer<object> GetComparer<T>()
        {
            return Mappings[typeof(T)].ComparerWrapper;
        }

        public static IComparer<object> GetComparer(Type type)
        {
            return Mappings[type].ComparerWrapper;
        }
    }


    /// <summary>
    /// Builds its converter and comparer once at construction; the instances are then shared
    /// through GcDataTypes.Mappings.
    /// </summary>
    class GcDataType<T> : IGcDataType
    {
        public Type DataType { get; private set; }
        public int TypeCode { get; private set; }
        public IComparer<object> ComparerWrapper { get; private set; }
        public Func<object, object> EnsureChangeType { get; private set; }

        public GcDataType(int typeCode)
        {
            DataType = typeof(T);
            TypeCode = typeCode;
            ComparerWrapper = GetComparerWrapper();
            EnsureChangeType = MakeTypeConverter();
        }

        private Func<object, object> MakeTypeConverter()
        {
            T defaultValue;
            defaultValue = default(T);

            // Null and DBNull become default(T); anything else goes through Convert.ChangeType.
            // For int, '42' gives 42, DBNull gives 0 and 'abc' throws FormatException.
            return (o) => o != null && o != DBNull.Value ? Convert.ChangeType(o, DataType) : Convert.ChangeType(defaultValue, DataType);
        }

        private IComparer<object> GetComparerWrapper()
        {
            Comparer<T> defaultComparer = Comparer<T>.Default;
            // Null and DBNull compare equal to each other and below any value: (null, 5) gives -1
            // and (DBNull, null) gives 0. Other values are unboxed to T, so a boxed value of
            // another type, such as a long under the int comparer, throws InvalidCastException.
            return Comparer<object>.Create((o1, o2) =>
                o1 != null && o1 != DBNull.Value
                ? o2 != null && o2 != DBNull.Value ? defaultComparer.Compare((T)o1, (T)o2) : 1
                : o2 != null && o2 != DBNull.Value ? -1 : 0);
        }
    }
}
