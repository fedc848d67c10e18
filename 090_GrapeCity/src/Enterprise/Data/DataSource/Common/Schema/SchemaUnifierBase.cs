/*
 * Base for schema unifiers. It fixes the target layouts for the tables, columns, views and
 * foreignkeys collections and provides row-copying helpers to fill them.
 * CustomDataSourceSchemaUnifier, for example, builds a target with CreateEmptySchema, validates
 * the restrictions, then calls SchemaTableMapping with a list of column mappings. An optional
 * where clause filters rows on one source column.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Schema
{
    public abstract class SchemaUnifierBase
    {
        /// <summary>
        /// Copies one source column to one target column through ValueMapping. A null result, as
        /// opposed to DBNull, causes the whole row to be dropped.
        /// </summary>
        protected class SchemaMapping
        {
            public string OriginColumn;
            public string TargetColumn;
            public Func<object, object> ValueMapping;
        }

        /// <summary>
        /// Combines several source columns into one target value. ValueMapping receives their
        /// values in OriginColumns order.
        /// </summary>
        protected class SchemaMappingEx
        {
            public string[] OriginColumns;
            public string TargetColumn;
            public Func<object[], object> ValueMapping;
        }

        /// <summary>
        /// Row filter: Predicate receives the row's value in OriginColumn, and the row is mapped
        /// only when it returns true. That column is read without a presence check, so a missing
        /// one throws.
        /// </summary>
        protected class SchemaMappingWhereClause
        {
            public string OriginColumn;
            public Predicate<object> Predicate;
        }

        public abstract DataTable UnifySchema(DbConnection connection, string collectionName, string[] restrictionValues);

        /// <summary>
        /// For each source row that passes the filter, builds a new target row. A mapping whose
        /// source column is absent is skipped, leaving the cell at its default. A mapping that
        /// returns null stops the loop and the row is not added. Example: with ColumnName and
        /// DataType mappings, a row whose DataType maps to null is dropped, while a DBNull value is
        /// kept.
        /// </summary>
        protected static void SchemaTableMapping(DataTable origin, DataTable target, List<SchemaMapping> mappings, SchemaMappingWhereClause @where = null)
        {
            foreach (DataRow originRow in origin.Rows)
            {
                if (@where == null || @where.Predicate(originRow[@where.OriginColumn]))
                {
                    bool isRowCorrupted = false;
                    DataRow targetRow = target.NewRow();

                    foreach (var mapping in mappings)
                    {
                        if (origin.Columns.Contains(mapping.OriginColumn))
                        {
                            var mappedValue = mapping.ValueMapping(originRow[mapping.OriginColumn]);
                            if (mappedValue != null) { targetRow[mapping.TargetColumn] = mappedValue; }
                            else
                            {
                                isRowCorrupted = true;
                                break;
                            }
                        }
                    }

                    if (!isRowCorrupted)
                    {
                        target.Rows.Add(targetRow);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the single-column overload, results are not checked for null, so every row that
        /// passes the filter is added.
        /// </summary>
        protected static void SchemaTableMapping(DataTable origin, DataTable target, List<SchemaMappingEx> mappings, SchemaMappingWhereClause @where = null)
        {
            foreach (DataRow originRow in origin.Rows)
            {
                if (@where == null || @where.Predicate(originRow[@where.OriginColumn]))
                {
                    DataRow targetRow = target.NewRow();

                    foreach (var mapping in mappings)
                    {
                        int columnCount = mapping.OriginColumns.Length;
                        var mappedSource = new object[columnCount];
                        // A source column the table lacks leaves its slot null; for example
                        // OriginColumns {"A","B"} on a table holding only B passes {null,
                        // valueOfB}.
                        for (int i = 0; i < columnCount; i++)
                        {
                            if (origin.Columns.Contains(mapping.OriginColumns[i]))
                            {
                                mappedSource[i] = originRow[origin.Columns[mapping.OriginColumns[i]]];
                            }
                        }
                        var mappedValue = mapping.ValueMapping(mappedSource);
                        targetRow[mapping.TargetColumn] = mappedValue;
                    }

                    target.Rows.Add(targetRow);
                }
            }
        }

        /// <summary>
        /// Dispatches case-insensitively through ToLower. Columns and subcolumns share one layout,
        /// and any other name throws NotSupportedException.
        /// </summary>
        public static DataTable CreateEmptySchema(string collectionName)
        {
            switch (collectionName.ToLower())
            {
                case "tables":
                    return CreateEmptyTableCollectionSchema();
                case "columns":
                case "subcolumns":
                    return CreateEmptyColumnCollectionSchema();
                case "views":
                    return CreateEmptyViewCollectionSchema();
                case "foreignkeys":
                    return CreateEmptyForeignKeyCollectionSchema();
                default:
                    throw new NotSupportedException("Specified collection name is not supported.");
            }
        }

        /// <summary>
        /// Two string columns, TableSchema then TableName; views reuse this layout.
        /// </summary>
        public static DataTable CreateEmptyTableCollectionSchema()
        {
            return new DataTable("tables")
            {
                Columns = {
                        { "TableSchema", typeof(string) },
                        { "TableName", typeof(string) }
                    }
            };
        }

        /// <summary>
        /// DataType holds System.Type objects and IsSubTable holds booleans; the other four columns
        /// are strings.
        /// </summary>
        public static DataTable CreateEmptyColumnCollectionSchema()
        {
            return new DataTable("columns")
            {
                Columns = {
                        { "ColumnName", typeof(string) },
                        { "DataType", typeof(Type) },
                        { "TableSchema", typeof(string) },
                        { "TableName", typeof(string) },
                        { "Path", typeof(string) },
                        { "IsSubTable", typeof(bool) }
                    }
            };
        }

        public static DataTable CreateEmptyViewCollectionSchema()
        {
            // Each call builds a new table, so renaming this one leaves any tables schema
            // untouched.
            DataTable viewsCollectionTable = CreateEmptyTableCollectionSchema();
            viewsCollectionTable.TableName = "views";
            return viewsCollectionTable;
        }

        public static DataTable CreateEmptyForeignKeyCollectionSchema()
        {
            // Both the primary-key side and the foreign-key side get schema, table and column name
            // strings.
            return new DataTable("foreignkeys")
            {
                Columns = {
                        { "PrimaryKeySchemaName", typeof(string) },
                        { "PrimaryKeyTableName", typeof(string) },
                        { "PrimaryKeyColumnName", typeof(string) },
                        { "ForeignKeySchemaName", typeof(string) },
                        { "ForeignKeyTableName", typeof(string) },
                        { "ForeignKeyColumnName", typeof(string) },
                    }
            };
        }

        protected static bool IsNull(object obj)
        {
            // Treats null, DBNull.Value and the empty string as null; "" gives true, while a
            // single space gives false.
            return obj == null || obj == DBNull.Value || obj is string && String.IsNullOrEmpty((string)obj);
        }

        /// <summary>
        /// 验证restrictionValues的长度是否为4
        /// </summary>
        /// <param name="restrictionValues"></param>
        protected static void ValidateRestrictionValues(string[] restrictionValues)
        {
            // A null array passes. Any non-null array, including an empty one, must hold exactly
            // four entries or ArgumentException is thrown.
            if (restrictionValues == null) { return; }
            if (restrictionValues.Length != 4)
            {
                throw new ArgumentException("RestrictionValues must be an string array with length equaling 4.");
            }
        }
    }
}
