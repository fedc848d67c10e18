/*
 * Maps SQL Server type names to a CLR type and a reader function that pulls one column value from
 * a SqlDataReader. Every accessor returns DBNull.Value for a SQL NULL. FindMapping is the entry
 * point: GcSqlCommand passes it into the reader converter, which resolves each column's type name
 * through it. All readers and the lookup table are static and built once, when the type is first
 * used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using GrapeCity.Data.DataSource.Common.Abstraction;
using System.Data.SqlClient;

namespace GrapeCity.Enterprise.Data.DataSource.SqlServer.Internal
{
    static class SqlServerDataTypeMappings
    {
        /// <summary>
        /// Binary values are read through GetSqlBinary, whose IsNull flag replaces an IsDBNull
        /// check; Value yields the byte array.
        /// </summary>
        static DataAccessor<SqlDataReader> _bytesReader = (reader, index) =>
        {
            var v = reader.GetSqlBinary(index);
            return v.IsNull ? _null : v.Value;
        };
        /// <summary>
        /// XML is read as SqlXml and returned as its string Value, matching the string CLR type in
        /// the table.
        /// </summary>
        static DataAccessor<SqlDataReader> _xmlReader = (reader, index) =>
        {
            var v = reader.GetSqlXml(index);
            return v.IsNull ? _null : v.Value;
        };

        /// <summary>
        /// Declared after the two readers above, yet they still get DBNull.Value, because the
        /// lambdas read this field only when called, not when they are built.
        /// </summary>
        static object _null = DBNull.Value;
        static DataAccessor<SqlDataReader> _int16Reader = (reader, index) => reader.IsDBNull(index) ? _null : (object)reader.GetInt16(index);
        static DataAccessor<SqlDataReader> _int32Reader = (reader, index) => reader.IsDBNull(index) ? _null : (object)reader.GetInt32(index);
        static DataAccessor<SqlDataReader> _int64Reader = (reader, index) => reader.IsDBNull(index) ? _null : (object)reader.GetInt64(index);
        static DataAccessor<SqlDataReader> _booleanReader = (reader, index) => reader.IsDBNull(index) ? _null : (object)reader.GetBoolean(index);
        /// <summary>
        /// The test is written the other way round from its neighbours, but the result is the same:
        /// a string, or DBNull for NULL.
        /// </summary>
        static DataAccessor<SqlDataReader> _stringReader = (reader, index) => !reader.IsDBNull(index) ? reader.GetString(index) : _null;
        static DataAccessor<SqlDataReader> _dateTimeReader = (reader, index) => reader.IsDBNull(index) ? _null : reader.GetDateTime(index);
        static DataAccessor<SqlDataReader> _dateTimeOffsetReader = (reader, index) => reader.IsDBNull(index) ? _null : (object)reader.GetDateTimeOffset(index);
        static DataAccessor<SqlDataReader> _decimalReader = (reader, index) => reader.IsDBNull(index) ? _null : (object)reader.GetDecimal(index);
        /// <summary>
        /// SQL Server float is an 8-byte value, so it is read with GetDouble; real uses GetFloat
        /// below.
        /// </summary>
        static DataAccessor<SqlDataReader> _doubleReader = (reader, index) => reader.IsDBNull(index) ? _null : (object)reader.GetDouble(index);
        static DataAccessor<SqlDataReader> _floatReader = (reader, index) => reader.IsDBNull(index) ? _null : (object)reader.GetFloat(index);
        static DataAccessor<SqlDataReader> _byteReader = (reader, index) => reader.IsDBNull(index) ? _null : (object)reader.GetByte(index);
        static DataAccessor<SqlDataReader> _guidReader = (reader, index) => reader.IsDBNull(index) ? _null : (object)reader.GetGuid(index);
        /// <summary>
        /// No null test is needed because GetValue already returns DBNull.Value for a NULL column;
        /// sql_variant relies on this to return whatever type the value holds.
        /// </summary>
        static DataAccessor<SqlDataReader> _objectReader = (reader, index) => reader.GetValue(index);


        /// <summary>
        /// Keys compare case-insensitively, so "INT" and "int" find the same entry. ToDictionary
        /// throws on a duplicate SqlType, so a repeated name would stop the type from initialising
        /// and make every lookup fail. Several names share one accessor; for example, every date
        /// and time type except datetimeoffset is read with GetDateTime.
        /// </summary>
        static Dictionary<string, DbDataMap<SqlDataReader>> _mappings =
            new List<DbDataMap<SqlDataReader>>()
            {
                new DbDataMap<SqlDataReader>{SqlType="bigint",     ClrType=typeof(long), Accessor=_int64Reader},
                new DbDataMap<SqlDataReader>{SqlType="binary",     ClrType=typeof(byte[]), Accessor=_bytesReader},
                new DbDataMap<SqlDataReader>{SqlType="bit",        ClrType=typeof(bool), Accessor=_booleanReader},
                new DbDataMap<SqlDataReader>{SqlType="char",       ClrType=typeof(string), Accessor=_stringReader},
                new DbDataMap<SqlDataReader>{SqlType="date",       ClrType=typeof(DateTime), Accessor=_dateTimeReader},
                new DbDataMap<SqlDataReader>{SqlType="datetime",   ClrType=typeof(DateTime), Accessor=_dateTimeReader},
                new DbDataMap<SqlDataReader>{SqlType="datetime2",  ClrType=typeof(DateTime), Accessor=_dateTimeReader},
                new DbDataMap<SqlDataReader>{SqlType="datetimeoffset", ClrType=typeof(DateTimeOffset), Accessor=_dateTimeOffsetReader},
                new DbDataMap<SqlDataReader>{SqlType="decimal",    ClrType=typeof(decimal), Accessor=_decimalReader},
                new DbDataMap<SqlDataReader>{SqlType="filestream", ClrType=typeof(byte[]), Accessor=_bytesReader},
                new DbDataMap<SqlDataReader>{SqlType="float",      ClrType=typeof(double), Accessor=_doubleReader},
                new DbDataMap<SqlDataReader>{SqlType="image",      ClrType=typeof(byte[]), Accessor=_bytesReader},
                new DbDataMap<SqlDataReader>{SqlType="int",        ClrType=typeof(int), Accessor=_int32Reader},
                new DbDataMap<SqlDataReader>{SqlType="money",      ClrType=typeof(decimal), Accessor=_decimalReader},
                new DbDataMap<SqlDataReader>{SqlType="nchar",      ClrType=typeof(string), Accessor=_stringReader},
                new DbDataMap<SqlDataReader>{SqlType="ntext",      ClrType=typeof(string), Accessor=_stringReader},
                new DbDataMap<SqlDataReader>{SqlType="numeric",    ClrType=typeof(decimal), Accessor=_decimalReader},
                new DbDataMap<SqlDataReader>{SqlType="nvarchar",   ClrType=typeof(string), Accessor=_stringReader},
                new DbDataMap<SqlDataReader>{SqlType="real",       ClrType=typeof(float), Accessor=_floatReader},
                new DbDataMap<SqlDataReader>{SqlType="rowversion", ClrType=typeof(byte[]), Accessor=_bytesReader},
                new DbDataMap<SqlDataReader>{SqlType="smalldatetime", ClrType=typeof(DateTime), Accessor=_dateTimeReader},
                new DbDataMap<SqlDataReader>{SqlType="smallint",   ClrType=typeof(Int16), Accessor=_int16Reader},
                new DbDataMap<SqlDataReader>{SqlType="smallmoney", ClrType=typeof(decimal), Accessor=_decimalReader},
                new DbDataMap<SqlDataReader>{SqlType="sql_variant",ClrType=typeof(Object), Accessor=_objectReader},
                new DbDataMap<SqlDataReader>{SqlType="text",       ClrType=typeof(string), Accessor=_stringReader},
                new DbDataMap<SqlDataReader>{SqlType="timestamp",  ClrType=typeof(byte[]), Accessor=(r, i) => (object)_bytesReader(r, i)},
                new DbDataMap<SqlDataReader>{SqlType="tinyint",    ClrType=typeof(byte), Accessor=_byteReader},
                new DbDataMap<SqlDataReader>{SqlType="uniqueidentifier",   ClrType=typeof(Guid), Accessor=_guidReader},
                new DbDataMap<SqlDataReader>{SqlType="varbinary",  ClrType=typeof(byte[]), Accessor=_bytesReader},
                new DbDataMap<SqlDataReader>{SqlType="varchar",    ClrType=typeof(string), Accessor=_stringReader},
                new DbDataMap<SqlDataReader>{SqlType="xml",        ClrType=typeof(string), Accessor=_xmlReader},
                new DbDataMap<SqlDataReader>{SqlType="geography",  ClrType=typeof(byte[]), Accessor=_bytesReader},
                new DbDataMap<SqlDataReader>{SqlType="geometry",   ClrType=typeof(byte[]), Accessor=_bytesReader},
                new DbDataMap<SqlDataReader>{SqlType="hierarchyid",ClrType=typeof(byte[]), Accessor=_bytesReader},
            }.ToDictionary(m => m.SqlType, StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Lower-cases the name and keeps only the part after the last dot, e.g. "sys.hierarchyid"
        /// becomes "hierarchyid". An unknown name returns null rather than throwing, and a null
        /// argument fails at ToLower.
        /// </summary>
        public static DbDataMap<SqlDataReader> FindMapping(string sqlDataType)
        {
            var sqlType = sqlDataType.ToLower().Split('.').LastOrDefault();
            DbDataMap<SqlDataReader> map;
            if (_mappings.TryGetValue(sqlType, out map))
                return map;
            return null;
        }
    }
}
