/*
 * Converts SQL Server schema metadata into a common table layout for the tables, columns and views
 * collections. Each branch fetches the raw collection through GetCollection, lists which source
 * columns feed which target columns, and can add a row filter. SchemaTableMapping then copies the
 * rows into the empty table that CreateEmptySchema built for that collection name. Any other
 * collection name raises a GcException.
 */
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common.Schema;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace GrapeCity.Enterprise.Data.DataSource.SqlServer.Internal
{
    internal class SqlSchemaUnifier : SchemaUnifierBase
    {
        /// <summary>
        /// The collection name is lower-cased before matching, so "Tables" and "TABLES" both take
        /// the tables branch. The restriction values go to GetSchema unchanged. The returned table
        /// is the one CreateEmptySchema built, filled in place by SchemaTableMapping.
        /// </summary>
        public override DataTable UnifySchema(DbConnection connection, string collectionName, string[] restrictionValues)
        {
            var table = CreateEmptySchema(collectionName);

            switch (collectionName.ToLower())
            {
                case "tables":
                    {
                        var originSchema = GetCollection(connection, "tables", restrictionValues);
                        var mappings = new List<SchemaMapping>
                        {
                            new SchemaMapping{ OriginColumn = "TABLE_SCHEMA", TargetColumn = "TableSchema", ValueMapping = o => o },
                            new SchemaMapping{ OriginColumn = "TABLE_NAME", TargetColumn = "TableName", ValueMapping = o => o }
                        };
                        // A row is kept only when TABLE_TYPE equals "BASE TABLE" or "TABLE",
                        // ignoring case, so a row typed "VIEW" is dropped from the tables result.
                        var mappingWhereClause = new SchemaMappingWhereClause { OriginColumn = "TABLE_TYPE", Predicate = o => StringComparer.InvariantCultureIgnoreCase.Equals(o, "BASE TABLE") || StringComparer.InvariantCultureIgnoreCase.Equals(o, "TABLE") };

                        SchemaTableMapping(originSchema, table, mappings, mappingWhereClause);
                        break;
                    }
                case "columns":
                    {
                        var originSchema = GetCollection(connection, "columns", restrictionValues);
                        // DataType holds the CLR type that SqlServerDataTypeMappings gives for the
                        // SQL type name, or null when that name has no mapping.
                        var mappings = new List<SchemaMapping>
                        {
                            new SchemaMapping{ OriginColumn = "COLUMN_NAME", TargetColumn = "ColumnName", ValueMapping = o => o },
                            new SchemaMapping{ OriginColumn = "DATA_TYPE", TargetColumn = "DataType", ValueMapping = o => SqlServerDataTypeMappings.FindMapping(o as string)?.ClrType },
                            new SchemaMapping{ OriginColumn = "TABLE_SCHEMA", TargetColumn = "TableSchema", ValueMapping = o => o },
                            new SchemaMapping{ OriginColumn = "TABLE_NAME", TargetColumn = "TableName", ValueMapping = o => o }
                        };

                        // No where clause is passed, so every column row in the raw collection is
                        // copied.
                        SchemaTableMapping(originSchema, table, mappings, null);
                        break;
                    }
                case "views":
                    {
                        var originSchema = GetCollection(connection, "views", restrictionValues);
                        var mappings = new List<SchemaMapping>
                        {
                            new SchemaMapping{ OriginColumn = "TABLE_SCHEMA", TargetColumn = "TableSchema", ValueMapping = o => o },
                            new SchemaMapping{ OriginColumn = "TABLE_NAME", TargetColumn = "TableName", ValueMapping = o => o }
                        };
                        // This drops rows whose schema is exactly "sys". The != string comparison
                        // is case-sensitive, and a null schema value is kept.
                        var mappingWhereClause = new SchemaMappingWhereClause { OriginColumn = "TABLE_SCHEMA", Predicate = o => o as string != "sys" };
                        SchemaTableMapping(originSchema, table, mappings, mappingWhereClause);
                        break;
                    }
                default:
                    // The exception records the requested name under "CollectionName" for the
                    // caller.
                    throw new GcException(GcErrorCode.CollectionNotSupported).AddInfo("CollectionName", collectionName ?? string.Empty);
            }

            return table;
        }

        /// <summary>
        /// Wraps DbConnection.GetSchema, which for SqlConnection needs an already open connection.
        /// </summary>
        private DataTable GetCollection(DbConnection connection, string collectionName, string[] restrictionValues)
        {
            return connection.GetSchema(collectionName, restrictionValues);
        }
    }
}
