/*
 * Converts schema collections read from a DbConnection into the fixed table layouts built by
 * SchemaUnifierBase. UnifySchema creates the empty target for the requested collection, validates
 * the restriction array and reduces it to a table name. It then fetches the provider's collection
 * through GetSchema and copies selected columns across with identity value mappings. Views come
 * back empty, and unknown collection names throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Schema
{
    /// <summary>
    /// 自定义数据源Schema格式统一器
    /// </summary>
    public class CustomDataSourceSchemaUnifier : SchemaUnifierBase
    {
        /// <summary>
        /// Collection names are matched case-insensitively through ToLower. CreateEmptySchema runs
        /// first, so an unsupported name throws before the restrictions are checked or the
        /// connection is used.
        /// </summary>
        public override DataTable UnifySchema(DbConnection connection, string collectionName, string[] restrictionValues)
        {
            DataTable targetSchemaTable = CreateEmptySchema(collectionName);
            ValidateRestrictionValues(restrictionValues);

            // Validation has already rejected any non-null array whose length is not four, so only
            // null or a four-element array reaches this conversion.
            var restrictedTableNames = ConvertToRestrictedTableNames(restrictionValues);
            switch (collectionName.ToLower())
            {
                case "tables":
                    {
                        // Only TableName is copied. The target's TableSchema cell keeps its DBNull
                        // default. An identity mapping returns DBNull unchanged, and DBNull is not
                        // null, so source rows holding database nulls are still added.
                        DataTable tablesSchema = GetCollection(connection, restrictedTableNames, collectionName);
                        var tablesMapping = new List<SchemaMapping>
                    {
                        new SchemaMapping
                        {
                            OriginColumn = "TableName",
                            TargetColumn = "TableName",
                            ValueMapping = o => o
                        }
                    };
                        SchemaTableMapping(tablesSchema, targetSchemaTable, tablesMapping);
                        break;
                    }
                case "columns":
                // Columns and subcolumns share one mapping. GetSchema receives the caller's
                // original casing of the name. Source columns missing from the returned table,
                // such as Path, are skipped, leaving those target cells at their defaults, and
                // TableSchema is never filled.
                case "subcolumns":
                    {
                        DataTable columnsSchema = GetCollection(connection, restrictedTableNames, collectionName);
                        var columnsMapping = new List<SchemaMapping>
                    {
                        new SchemaMapping
                        {
                            OriginColumn = "ColumnName",
                            TargetColumn = "ColumnName",
                            ValueMapping = o => o
                        },
                        new SchemaMapping
                        {
                            OriginColumn = "DataType",
                            TargetColumn = "DataType",
                            ValueMapping = o => o
                        },
                        new SchemaMapping
                        {
                            OriginColumn = "TableName",
                            TargetColumn = "TableName",
                            ValueMapping = o => o
                        },
                        new SchemaMapping
                        {
                            OriginColumn = "Path",
                            TargetColumn = "Path",
                            ValueMapping = o => o
                        },
                        new SchemaMapping
                        {
                            OriginColumn = "IsSubTable",
                            TargetColumn = "IsSubTable",
                            ValueMapping = o => o
                        }
                    };
                        SchemaTableMapping(columnsSchema, targetSchemaTable, columnsMapping);
                        break;
                    }
                // Returns the empty views table without querying the connection.
                case "views":
                    {
                        break;
                    }
                case "foreignkeys":
                    {
                        DataTable fkSchema = GetCollection(connection, restrictedTableNames, collectionName);
                        var fkMapping = new List<SchemaMapping>
                    {
                        new SchemaMapping
                        {
                            // The source's TableName and ColumnName become the primary-key side,
                            // and the foreign-key columns carry over by name. Both schema-name
                            // columns stay unset.
                            OriginColumn = "TableName",
                            TargetColumn = "PrimaryKeyTableName",
                            ValueMapping = o => o
                        },
                        new SchemaMapping
                        {
                            OriginColumn = "ColumnName",
                            TargetColumn = "PrimaryKeyColumnName",
                            ValueMapping = o => o
                        },
                        new SchemaMapping
                        {
                            OriginColumn = "ForeignKeyTableName",
                            TargetColumn = "ForeignKeyTableName",
                            ValueMapping = o => o
                        },
                        new SchemaMapping
                        {
                            OriginColumn = "ForeignKeyColumnName",
                            TargetColumn = "ForeignKeyColumnName",
                            ValueMapping = o => o
                        }
                    };
                        SchemaTableMapping(fkSchema, targetSchemaTable, fkMapping);
                        break;
                    }
                default:
                    throw new NotSupportedException("Specified collection name is not supported.");
            }


            return targetSchemaTable;
        }

        /// <summary>
        /// Keeps only the third restriction (index 2) as a one-element array; for example {null,
        /// null, "Orders", null} becomes {"Orders"}. A null array yields null restrictions.
        /// </summary>
        private string[] ConvertToRestrictedTableNames(string[] restrictedValues)
        {
            if(restrictedValues != null && restrictedValues.Any())
            {
                return new[] { restrictedValues[2] };
            }
            return null;
        }

        /// <summary>
        /// Delegates to DbConnection.GetSchema. The returned column layout depends on the
        /// connection, and the mapping helpers copy only the columns that layout actually contains.
        /// </summary>
        private DataTable GetCollection(DbConnection connection, string[] restrictedTableNames, string collectionName)
        {
            return connection.GetSchema(collectionName, restrictedTableNames);
        }
    }
}
