namespace GrapeCity.Enterprise.Data.DataSource.Common
{
    /// <summary>
    /// Type codes of the types GcDataTypes knows.
    /// </summary>
    public enum GcSqlType
    {
        GC_TYPE_OTHER = 0,
        GC_TYPE_STRING = 1,
        GC_TYPE_BOOLEAN = 2,
        GC_TYPE_BYTE = 3,
        GC_TYPE_BYTE_UNS = 4,
        GC_TYPE_CHAR = 5,
        GC_TYPE_SHORT = 6,
        GC_TYPE_SHORT_UNS = 7,
        GC_TYPE_INT = 8,
        GC_TYPE_INT_UNS = 9,
        GC_TYPE_LONG = 10,
        GC_TYPE_LONG_UNS = 11,
        GC_TYPE_DECIMAL = 12,
        GC_TYPE_FLOAT = 13,
        GC_TYPE_DOUBLE = 14,
        GC_TYPE_TIME = 15,
        GC_TYPE_TIME_SPAN = 16,
        GC_TYPE_TIME_OFFSET = 17,
        GC_TYPE_UUID = 18,
        GC_TYPE_BYTE_BYTES = 19
    }
}
