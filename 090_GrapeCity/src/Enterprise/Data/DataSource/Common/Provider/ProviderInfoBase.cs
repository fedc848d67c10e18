/*
 * Abstract description of a data provider: its names and category, whether stored procedures are
 * allowed, and delegates for quoting parameters and names, concatenating strings, building preview
 * SQL and checking local-database import. Subclasses implement each delegate property and may
 * return one of the GetDefaultFunc_ helpers instead. The defaults use @-prefixed parameters,
 * bracket-quoted names, ' + ' concatenation and LIMIT-based previews. The table preview default
 * calls FuncQuoteTableName, so it follows whatever name quoting the subclass chose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlParse;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Provider
{
    /// <summary>
    /// 抽象DataSource实现中的provider特点，进行抽象化
    /// </summary>
    public abstract class ProviderInfoBase
    {
        /// <summary>
        /// 驱动名称
        /// </summary>
        public abstract string ProviderName { get; }

        /// <summary>
        /// 驱动显示，在UI界面显示时，使用的驱动显示名称。
        /// </summary>
        public abstract string DisplayName { get; }

        /// <summary>
        /// 驱动分类名称
        /// </summary>
        public abstract string Category { get; }

        public Type ConnectionType { get; set; }

        /// <summary>
        /// 访问关系型数据库时，能否使用调用数据库内存储过程的方法。
        /// </summary>
        public abstract bool AllowProcedure { get; }

        /// <summary>
        /// 解析参数化查询的语句中的参数名称时，一些数据源使用索引方式来识别参数位置。
        /// </summary>
        public abstract ProviderInfoDelegates.IndexedParametersRequired FuncIndexedParametersRequired { get; }

        /// <summary>
        /// 解析参数化查询的语句中的参数名称时，对参数名称所应当使用的引号类型
        /// </summary>
        public abstract ProviderInfoDelegates.GetQuoteParameter FuncQuoteParameter { get; }

        /// <summary>
        /// 对执行的SQL语句中数据库名称、表名等相关内容所使用的引号类型，由provider数据提供。
        /// </summary>
        public abstract ProviderInfoDelegates.GetQuoteName FuncQuoteTableName { get; }

        /// <summary>
        /// 不同种类数据源进行字符连接时使用不同的连接符。
        /// </summary>
        public abstract ProviderInfoDelegates.GetStrConcate FuncStrConcate { get; }

        public abstract ProviderInfoDelegates.GetTablePreviewSql FuncGetTablePreviewSql { get; }

        public abstract ProviderInfoDelegates.GetPreviewSql FuncGetPreviewSql { get; }

        public abstract ProviderInfoDelegates.CanImportToLocalDb FuncCanImportToLocalDb { get; }

        public ProviderInfoDelegates.IndexedParametersRequired GetDefaultFunc_ParametersRequired()
        {
            // The returned delegate always answers false, meaning indexed parameters are not
            // required.
            return () => false;
        }

        public ProviderInfoDelegates.GetQuoteParameter GetDefaultFunc_GetQuoteParameter()
        {
            return DefaultQuoteParameter;
        }

        private (string, string) DefaultQuoteParameter(string parameterName)
        {
            return ("@" + parameterName, "@" + parameterName);
        }

        public ProviderInfoDelegates.GetPreviewSql GetDefaultFunc_GetPreviewSql(ISqlParser parser)
        {
            // The parser is captured in the returned closure, so every later call parses with this
            // instance and uses the row limit passed at call time.
            return (primitiveSql, rowLimit) => DefaultGetPreviewSql(parser, primitiveSql, rowLimit);
        }

        /// <summary>
        /// Produces zero or one statement. Text that parses to null or to anything other than a
        /// SelectStatement yields an empty array. Any exception from parsing or rewriting also
        /// yields an empty array, because each branch adds to the list only as its final step.
        /// </summary>
        private string[] DefaultGetPreviewSql(ISqlParser parser, string primitiveSql, int rowLimit)
        {
            var list = new List<string>();
            try
            {
                var sqlStmt = parser.Parse(primitiveSql);
                if (sqlStmt != null)
                {
                    if (sqlStmt is SelectStatement selStmt)
                    {
                        if (selStmt.Limit.HasValue)
                        {
                            // An existing limit at or below rowLimit is kept as written; for
                            // example LIMIT 20 with rowLimit 100 returns the query unchanged. A
                            // larger limit is lowered to rowLimit.
                            if (selStmt.Limit > rowLimit) //Modify the exist rowLimit
                            {
                                // Finds the last "limit" case-insensitively, then the first
                                // occurrence of the old number after it, and replaces that number.
                                // For 'select * from t limit 500' with rowLimit 100: limitPos is
                                // 16, the text after the keyword is ' 500', the number is at
                                // offset 1, so realLimitPos is 22 and the result is 'select * from
                                // t limit 100'.
                                int limitPos = primitiveSql.LastIndexOf("limit", StringComparison.InvariantCultureIgnoreCase);
                                string sqlAfterLimit = primitiveSql.Substring(limitPos + 5);

                                int orignalRowLimitPos = sqlAfterLimit.IndexOf(selStmt.Limit.Value.ToString());
                                int realLimitPos = limitPos + 5 + orignalRowLimitPos;

                                string originalRowLimit = selStmt.Limit.Value.ToString();
                                string newRowLimit = rowLimit.ToString();
                                string sql = primitiveSql.Remove(realLimitPos, originalRowLimit.Length).Insert(realLimitPos, newRowLimit);
                                list.Add(sql);
                            }
                            else
                            {
                                list.Add(primitiveSql);
                            }
                        }
                        else
                        {
                            //Add limit 
                            list.Add($"{primitiveSql} limit {rowLimit}");
                        }
                    }
                }
            }
            catch //Just in case of parsing error
            {
                //do nothing
            }
            return list.ToArray();
        }

        public ProviderInfoDelegates.GetTablePreviewSql GetDefaultFunc_GetTablePreviewSql()
        {
            return DefaultGetTablePreviewSql;
        }

        private String[] DefaultGetTablePreviewSql(string schemaName, string tableName, int rowLimit)
        {
            // Quoting goes through FuncQuoteTableName, so a subclass's quoting applies here too.
            // With the bracket default, schema dbo, table Orders and rowLimit 100 give 'select *
            // from [dbo].[Orders] limit 100'.
            var fullTableName = FuncQuoteTableName(schemaName, tableName);
            return new[] { $"select * from {fullTableName} limit {rowLimit}" };
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any reference to this property fails to
        /// compile, although it remains abstract.
        /// </summary>
        [Obsolete("Changed the implement, this method should not be used.", true)]
        public abstract ProviderInfoDelegates.GetUnderlyingProviderName FuncGetUnderlyingProviderName { get; }

        public ProviderInfoDelegates.GetQuoteName GetDefaultFunc_GetQuoteTableName()
        {
            return DefaultQuoteTableName;
        }

        private string DefaultQuoteTableName(string schemaName, string tableName)
        {
            // Index 0 formats schema and table, index 1 the table alone. A null or empty schema
            // selects the table-only form: (null, "Orders") gives [Orders], and ("dbo", "Orders")
            // gives [dbo].[Orders].
            string[] modes = { @"[{0}].[{1}]", @"[{0}]" };
            if (string.IsNullOrEmpty(schemaName))
            {
                return String.Format(modes[1], EscapeQuotationMark(tableName));
            }
            else
            {
                return String.Format(modes[0], EscapeQuotationMark(schemaName), EscapeQuotationMark(tableName));
            }
        }

        private string EscapeQuotationMark(string str)
        {
            // Doubles each closing bracket so a name cannot end the quoted identifier early; for
            // example a]b becomes [a]]b]. Null stays null, and String.Format renders a null
            // argument as empty text.
            return str?.Replace("]", "]]");
        }

        //Default concate char = "+"

        public ProviderInfoDelegates.GetStrConcate GetDefaultFunc_GetStrConcate()
        {
            return DefaultGetStrConcate;
        }

        /// <summary>
        /// Places ' + ' between items, so ("a", "b", "c") gives "a + b + c". A single item is
        /// returned unchanged, and a null array gives an empty string.
        /// </summary>
        private string DefaultGetStrConcate(params string[] items)
        {
            return string.Join(" + ", items ?? Array.Empty<string>());
        }
    }
}
