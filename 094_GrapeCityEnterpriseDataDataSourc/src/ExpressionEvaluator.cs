/*
 * Compiles one expression text into a reusable evaluator. The text is wrapped into a one-column
 * select, parsed, and statically compiled with variable types from the resolver. It is then built
 * into a delegate that reads each variable from a positional object array. The variables are the
 * columns the compiled expression refers to, and Invoke expects their values in that list's order.
 * Constant expressions are refused at compile time.
 */
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Data.DataSource.Common.Function;
using GrapeCity.Enterprise.Data.DataSource.Common.Abstraction.Helper;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlParse;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor
{
    public class ExpressionEvaluator
    {
        /// <summary>
        /// Maps a variable name to its CLR type. It is passed to CompilerHelper.StaticCompile so
        /// each referenced column gets a type.
        /// </summary>
        private Func<string, Type> _variableDataTypeResolver;
        public ExpressionEvaluator(Func<string, Type> variableDataTypeResolver)
        {
            _variableDataTypeResolver = variableDataTypeResolver;
        }

        /// <summary>
        /// 编译计算式
        /// </summary>
        /// <param name="expressionText"></param>
        /// <returns>返回一个IEvaluator对象，可以对其变量计算结果，变量顺序为变量列表首次出现顺序</returns>
        /// <exception cref="GcException">可能会抛出GcException</exception>
        public IEvaluator Compile(string expressionText)
        {
            // Wrapping the text as the only column of a select lets the SQL parser read it; the
            // FROM clause only completes the syntax. For example, "a + b" yields one column, while
            // "a, b" yields two and is rejected below.
            var sqlText = $"select {expressionText} from defaultTable";
            var sqlParser = new GCSqlParser();
            var select = sqlParser.Parse(sqlText) as SelectStatement;
            if(select.Columns.Count != 1)
                throw new GcException(GcErrorCode.Data_Common_ExpressionEvaluator_WrongExpressionText);
            var singleExpr = select.Columns.First();
            var pre = CompilerHelper.StaticCompile(singleExpr, _variableDataTypeResolver);
            // A constant needs no variables, so it is refused here. This leaves
            // IsConstantExpression false on every evaluator built by Compile.
            if (pre.FunctionInputType == CompiledFunctionInputType.Constant)
            {
                throw new GcException(GcErrorCode.Common_Expression_CannotBeConstant);
            }
            
            return new EvaluatorImpl(pre, singleExpr);
        }

        internal class EvaluatorImpl : IEvaluator
        {
            private Func<object[], object> _invoker;
            public EvaluatorImpl(CompiledFunc preCompiledFunc, IExpression expression)
            {
                ResultType = preCompiledFunc.ResultValueType;
                IsConstantExpression = preCompiledFunc.FunctionInputType == CompiledFunctionInputType.Constant;
                // Each referred column becomes one variable, and its position in this list is its
                // index in the array given to Invoke.
                var variableList = preCompiledFunc.ReferredColumns.Select(ci=>new VariableInfo()
                {
                    Name = ci.ColumnName,
                    ClrType = ci.DataType
                }).ToList();
                VariableInfoList = variableList.AsReadOnly();
                // Each call's object[] is treated as one row. Column metadata and cell access are
                // both found by matching the column name against variableList.
                var ec = new ExecuteContext<object[]>(new ExecuteDataContext<object[]>()
                {
                    FuncGetColumnInfo = (colIdentity) =>
                                        {
                                            return new ColumnInfo()
                                            {
                                                ColumnName = colIdentity.ColumnName,
                                                DataType = variableList.First(info=>info.Name==colIdentity.ColumnName).ClrType,
                                                OwnerTableIdentifier = string.Empty
                                            };
                                        },
                    FuncGetParamValueAndType = null,
                    MakeFuncGetRowCell = (colIdentity) =>
                    {
                        // The index is found once, when the accessor is built, not for every row.
                        // A name absent from the list gives -1, which fails when the row is
                        // indexed.
                        var index= variableList.FindIndex(v => v.Name == colIdentity.ColumnName);
                        return (row) => row[index];
                    }
                }, expression);
                var pre = ec.MakeFunc();
                _invoker = pre.Function;
            }


            /// <summary>
            /// 变量信息
            /// </summary>
            public IReadOnlyList<VariableInfo> VariableInfoList { get; private set; }

            /// <summary>
            /// 计算结果的类型
            /// </summary>
            public Type ResultType { get; private set; }

            /// <summary>
            /// 表达式是否是常数表达式
            /// </summary>
            public bool IsConstantExpression { get; private set; }

            /// <summary>
            /// 按变量顺序提供变量值，返回计算结果
            /// </summary>
            /// <param name="variableValues">传入变量值的顺序与VariableInfoList中名称和类型的顺序一致</param>
            /// <returns></returns>
            public object Invoke(params object[] variableValues)
            {
                // The array is used as the row as is, so it needs one value per VariableInfoList
                // entry in that order, e.g. Invoke(aValue, bValue) for variables [a, b].
                return _invoker(variableValues);
            }
        }

        
    }

    /// <summary>
    /// 表达式中使用到的变量信息
    /// </summary>
    public class VariableInfo
    {
        /// <summary>
        /// 变量的名称
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// 变量值的Clr数据类型
        /// </summary>
        public Type ClrType { get; internal set; }
    }
}
