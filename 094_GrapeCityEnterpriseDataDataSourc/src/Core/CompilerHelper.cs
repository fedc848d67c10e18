using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression.ExpressionExtensions;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    /// <summary>
    /// Helpers shared by the compiled clauses: value comparison and truth, the star expansion, and
    /// column lookup for tables whose columns come from several sources.
    /// </summary>
    internal static class CompilerHelper
    {
        /// <summary>
        /// Compiles an expression whose names are variables typed by the resolver; each name is one
        /// referred column, in the order it first appears.
        /// </summary>
        public static CompiledFunc StaticCompile(ColumnExpression expression, Func<string, Type> variableDataTypeResolver)
        {
            var variables = new Dictionary<string, ColumnInfo>();
            var dataContext = new ExecuteDataContext<object[]>
            {
                FuncGetColumnInfo = ci =>
                {
                    if (!variables.TryGetValue(ci.ColumnName, out var info))
                    {
                        info = new ColumnInfo { ColumnName = ci.ColumnName, DataType = variableDataTypeResolver(ci.ColumnName), OwnerTableIdentifier = string.Empty };
                        variables.Add(ci.ColumnName, info);
                    }
                    return info;
                }
            };
            return new ExecuteContext<object[]>(dataContext, expression).MakeFunc();
        }

        /// <summary>
        /// Replaces "*" by every column, and "t.*" by the columns of t, each as a column reference
        /// qualified with its owner.
        /// </summary>
        public static IList<ColumnExpression> ExpandCommonAsterisk(ColumnInfo[] columns, IList<ColumnExpression> columnExpressions)
        {
            var result = new List<ColumnExpression>();
            foreach (var colExp in columnExpressions)
            {
                if (colExp.IsExpression || colExp.ColumnName != "*")
                {
                    result.Add(colExp);
                    continue;
                }
                string owner = colExp.TableIdentifier();
                result.AddRange(columns
                    .Where(c => string.IsNullOrEmpty(owner) || string.Equals(c.OwnerTableIdentifier, owner, StringComparison.InvariantCultureIgnoreCase))
                    .Select(c => new ColumnExpression { ColumnName = c.ColumnName, TableAlias = c.OwnerTableIdentifier }));
            }
            return result;
        }

        /// <summary>
        /// returnOne: aggregates (with constants) only, so the result is one row; returnAllNull:
        /// constants only, so every row gets the same values.
        /// </summary>
        public static (bool returnOne, bool returnAllNull) CheckSelectReturnInfo(List<CompiledFunc> compiledFuncs)
        {
            bool returnOne = compiledFuncs.Any(f => f.FunctionInputType == CompiledFunctionInputType.DataScope)
                && compiledFuncs.All(f => f.FunctionInputType != CompiledFunctionInputType.DataRow);
            bool returnAllNull = compiledFuncs.All(f => f.FunctionInputType == CompiledFunctionInputType.Constant);
            return (returnOne, returnAllNull);
        }

        /// <summary>
        /// Column lookup by name and, when the reference names one, by owner table; an unqualified
        /// name found in several tables takes the first.
        /// </summary>
        public static ExecuteDataContext<object[]> MakeDataContext(ColumnInfo[] columns, GlobalExecuteContext globalContext)
        {
            int IndexOf(ColumnIdentity ci)
            {
                for (int i = 0; i < columns.Length; i++)
                {
                    if (string.Equals(columns[i].ColumnName, ci.ColumnName, StringComparison.InvariantCultureIgnoreCase)
                        && (string.IsNullOrEmpty(ci.OwnerTableIdentifier)
                            || string.Equals(columns[i].OwnerTableIdentifier, ci.OwnerTableIdentifier, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        return i;
                    }
                }
                throw new GcException(GcErrorCode.FieldCannotBeFound)
                    .AddInfo("TargetTableName", ci.OwnerTableIdentifier ?? string.Empty)
                    .AddInfo("TargetColumnName", ci.ColumnName)
                    .AddInfo("AvailableColumns", string.Join(",", columns.Select(c => $"{c.OwnerTableIdentifier}.{c.ColumnName}")));
            }

            return new ExecuteDataContext<object[]>
            {
                FuncGetColumnInfo = ci => columns[IndexOf(ci)],
                FuncGetParamValueAndType = p => globalContext.ParameterContext.FuncGetParamValueAndType(p),
                MakeFuncGetRowCell = ci =>
                {
                    int index = IndexOf(ci);
                    return row => row[index];
                }
            };
        }

        /// <summary>
        /// A filter keeps a row only when its condition is true; NULL counts as false.
        /// </summary>
        public static bool IsTrue(object value)
        {
            return value is bool b && b;
        }

        public static bool IsNumeric(Type type)
        {
            return type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte)
                || type == typeof(sbyte) || type == typeof(ushort) || type == typeof(uint) || type == typeof(ulong)
                || type == typeof(decimal) || type == typeof(double) || type == typeof(float);
        }

        public static bool IsInteger(Type type)
        {
            return IsNumeric(type) && type != typeof(decimal) && type != typeof(double) && type != typeof(float);
        }

        /// <summary>
        /// Null when either side is NULL. Numbers compare by value whatever their types; a string
        /// against another type is first read as that type.
        /// </summary>
        public static int? Compare(object x, object y)
        {
            if (FunctionHelper.IsNull(x) || FunctionHelper.IsNull(y))
            {
                return null;
            }
            Type tx = x.GetType(), ty = y.GetType();
            if (IsNumeric(tx) && IsNumeric(ty))
            {
                if (tx == typeof(double) || tx == typeof(float) || ty == typeof(double) || ty == typeof(float))
                {
                    return Convert.ToDouble(x).CompareTo(Convert.ToDouble(y));
                }
                return Convert.ToDecimal(x).CompareTo(Convert.ToDecimal(y));
            }
            if (tx == typeof(string) && ty != typeof(string))
            {
                return -Compare(y, x);
            }
            if (ty == typeof(string) && tx != typeof(string))
            {
                try
                {
                    y = Convert.ChangeType(y, tx, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return string.CompareOrdinal(Convert.ToString(x, CultureInfo.InvariantCulture), (string)y);
                }
            }
            if (x is string sx && y is string sy)
            {
                return string.CompareOrdinal(sx, sy);
            }
            return ((IComparable)x).CompareTo(y);
        }

        /// <summary>
        /// Orders NULL before every value.
        /// </summary>
        public static readonly IComparer<object> SortComparer = Comparer<object>.Create((x, y) =>
            FunctionHelper.IsNull(x) ? (FunctionHelper.IsNull(y) ? 0 : -1) : FunctionHelper.IsNull(y) ? 1 : Compare(x, y).Value);
    }
}
