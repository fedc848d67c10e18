/*
 * Splits a join condition into parts that can be handled separately. Optimize recurses through
 * nested AND nodes, and each remaining leaf must be a comparison whose two sides compile as
 * constant or row-dependent; if any leaf fails, the whole result is null. Each side of a leaf is
 * compiled against a data context that places a column in the left or right table by name. The
 * leaf then goes into one of four lists: constant-only comparisons, left-table or right-table
 * half-constant comparisons (inner joins only), or left/right equality pairs. The case-insensitive
 * maps from table to columns, built in the constructor, decide every table attribution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    internal class JoinConstraintOptimizer
    {
        /// <summary>
        /// Maps each table name to its column names, with both compared case-insensitively.
        /// </summary>
        Dictionary<string, HashSet<string>> _leftTableColumns;
        Dictionary<string, HashSet<string>> _rightTableColumns;
        /// <summary>
        /// These resolve a column identity to full column info for one side, and are called only
        /// after the name maps have placed the column on that side.
        /// </summary>
        Func<ColumnIdentity, ColumnInfo> _leftGetColumnFunc;
        Func<ColumnIdentity, ColumnInfo> _rightGetColumnFunc;
        /// <summary>
        /// Half-constant comparisons are accepted only when this is true; for other joins such a
        /// leaf fails, and Optimize returns null.
        /// </summary>
        bool _isInnerJoin;

        public JoinConstraintOptimizer(Dictionary<string, IEnumerable<string>> leftTableColumns, Dictionary<string, IEnumerable<string>> rightTableColumns
            , Func<ColumnIdentity, ColumnInfo> leftGetColumnFunc, Func<ColumnIdentity, ColumnInfo> rightGetColumnFunc, bool isInnerJoin)
        {
            this._leftGetColumnFunc = leftGetColumnFunc;
            this._rightGetColumnFunc = rightGetColumnFunc;
            this._isInnerJoin = isInnerJoin;

            // Because the new dictionary ignores case, ToDictionary throws when two input table
            // names differ only by case.
            this._leftTableColumns = leftTableColumns.ToDictionary(p => p.Key, p => new HashSet<string>(p.Value, StringComparer.InvariantCultureIgnoreCase), StringComparer.InvariantCultureIgnoreCase);
            this._rightTableColumns = rightTableColumns.ToDictionary(p => p.Key, p => new HashSet<string>(p.Value, StringComparer.InvariantCultureIgnoreCase), StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The result is all-or-nothing: if any leaf is rejected, the partly filled result is
        /// discarded and null is returned.
        /// </summary>
        public JoinConstraintOptimizationResult Optimize(IExpression expression)
        {
            JoinConstraintOptimizationResult result = new JoinConstraintOptimizationResult();
            if (!ParseLogicalExpression(expression, result))
                return null;
            else
                return result;
        }

        /// <summary>
        /// Only AND is descended into. OR and every other expression reach ParseBooleanExpression
        /// as a single leaf, and an OR leaf fails there because OR is not a comparison operator.
        /// </summary>
        private bool ParseLogicalExpression(IExpression expression, JoinConstraintOptimizationResult result)
        {
            var operationExp = expression as OperationExpression;
            if (operationExp != null && operationExp.OperationType == OperationType.Logical)
            {
                var oper = operationExp.Operator;
                if (oper == "AND")
                {
                    // The && short-circuits, so once the left branch fails the right branch is
                    // never parsed; Optimize returns null in that case anyway.
                    return (ParseLogicalExpression(operationExp.SubExpressions[0], result) && ParseLogicalExpression(operationExp.SubExpressions[1], result));
                }
            }

            return ParseBooleanExpression(expression, result);
        }

        private bool ParseBooleanExpression(IExpression expression, JoinConstraintOptimizationResult result)
        {
            // The operator strings are compared case-sensitively, so a lowercase "like" is not
            // recognised as a comparison.
            bool IsComparerOperator(string op)
            {
                return (op == "=" || op == "==" ||
                    op == "!=" || op == "<>" ||
                    op == "LIKE" || op == "NOT LIKE" ||
                    op == "IN" || op == "NOT IN" ||
                    op == ">" || op == ">=" || op == "<" || op == "<=");
            }

            // Only a plain "=" can pair columns from the two tables; "==" passes
            // IsComparerOperator but not this check.
            bool IsEQOperator(string op)
            {
                return (op == "=");
            }
            var operationExp = expression as OperationExpression;
            if (operationExp != null && operationExp.OperationType == OperationType.Logical)
            {
                var oper = operationExp.Operator;
                var subExpr1 = operationExp.SubExpressions[0];
                var subExpr2 = operationExp.SubExpressions[1];

                // The resolver tries the left map first and then the right. A column that fits
                // both sides resolves to the left, and a column that fits neither throws
                // SQL_ERR_COLUMN_NOT_FOUND.
                var dataContext = new ExecuteDataContext<object>()
                {
                    FuncGetColumnInfo = (ColumnIdentity ci) =>
                    {
                        // Wraps the identity in a one-element set so that IsFromSingleTable can do
                        // a single-column lookup; the object DataType is not used by that check.
                        var referredColumn = new ColumnInfo() { DataType = typeof(object), ColumnName = ci.ColumnName, OwnerTableIdentifier = ci.OwnerTableIdentifier };
                        var referredColumns = new HashSet<ColumnInfo>() { referredColumn };
                        if (IsFromSingleTable(referredColumns, this._leftTableColumns))
                        {
                            return _leftGetColumnFunc(ci);
                        }
                        else if (IsFromSingleTable(referredColumns, this._rightTableColumns))
                        {
                            return _rightGetColumnFunc(ci);
                        }
                        throw new GcException(GcErrorCode.SQL_ERR_COLUMN_NOT_FOUND);
                    }
                };

                // Each side is compiled on its own, so its input type and referred columns can be
                // inspected separately.
                var subExecuteContext1 = new ExecuteContext<object>(dataContext, subExpr1);
                var subExecuteContext2 = new ExecuteContext<object>(dataContext, subExpr2);

                var compiledFunc1 = subExecuteContext1.MakeFunc();
                var compiledFunc2 = subExecuteContext2.MakeFunc();

                // Both sides are constant, as in 1 = 1, so the leaf is kept whatever the join
                // type.
                if (compiledFunc1.FunctionInputType == CompiledFunctionInputType.Constant && compiledFunc2.FunctionInputType == CompiledFunctionInputType.Constant && IsComparerOperator(oper))
                {
                    result.PureConstantExpressions.Add(expression);
                    return true;
                }
                else if (compiledFunc1.FunctionInputType == CompiledFunctionInputType.Constant && compiledFunc2.FunctionInputType == CompiledFunctionInputType.DataRow && IsComparerOperator(oper))
                {
                    // For a non-inner join this branch falls through to return false.
                    if (_isInnerJoin)
                    {
                        if (compiledFunc2.ReferredColumns.Any() == false) // use WHERE instead of ON, to reduce performance consumption
                        {
                            result.RightTable_HalfConstantExpressions.Add(expression);
                            return true;
                        }
                        else if (IsFromSingleTable(compiledFunc2.ReferredColumns, this._leftTableColumns)) // use ON
                        {
                            result.LeftTable_HalfConstantExpressions.Add(expression);
                            return true;
                        }
                        else if (IsFromSingleTable(compiledFunc2.ReferredColumns, this._rightTableColumns)) // use WHERE
                        {
                            result.RightTable_HalfConstantExpressions.Add(expression);
                            return true;
                        }
                    }
                }
                else if (compiledFunc1.FunctionInputType == CompiledFunctionInputType.DataRow && compiledFunc2.FunctionInputType == CompiledFunctionInputType.Constant && IsComparerOperator(oper))
                {
                    if (_isInnerJoin)
                    {
                        if (compiledFunc1.ReferredColumns.Any() == false)
                        {
                            result.LeftTable_HalfConstantExpressions.Add(expression);
                            return true;
                        }
                        else if (IsFromSingleTable(compiledFunc1.ReferredColumns, this._leftTableColumns)) // use ON
                        {
                            result.LeftTable_HalfConstantExpressions.Add(expression);
                            return true;
                        }
                        else if (IsFromSingleTable(compiledFunc1.ReferredColumns, this._rightTableColumns)) // use WHERE
                        {
                            result.RightTable_HalfConstantExpressions.Add(expression);
                            return true;
                        }
                    }
                }
                else if (compiledFunc1.FunctionInputType == CompiledFunctionInputType.DataRow && compiledFunc2.FunctionInputType == CompiledFunctionInputType.DataRow && IsEQOperator(oper))
                {
                    // Pairs are stored with the left-table expression first. For example, b.id =
                    // a.id, with a on the left and b on the right, is stored as (a.id, b.id).
                    if (IsFromSingleTable(compiledFunc1.ReferredColumns, this._leftTableColumns) && IsFromSingleTable(compiledFunc2.ReferredColumns, this._rightTableColumns))
                    {
                        result.EquationExpressions.Add((subExpr1, subExpr2));
                        return true;
                    }
                    else if (IsFromSingleTable(compiledFunc1.ReferredColumns, this._rightTableColumns) && IsFromSingleTable(compiledFunc2.ReferredColumns, this._leftTableColumns))
                    {
                        result.EquationExpressions.Add((subExpr2, subExpr1));
                        return true;
                    }
                }
            }

            // A leaf is rejected if it is not a Logical operation, or if it matches no branch
            // above. Examples are a row-to-row ">" and an equality with columns from both tables
            // on one side.
            return false;
        }

        // Resolves the owner table of each referred column based on the `tableColumns` table-name / schema-definition pair,
        // so that un-prefixed column names are associated with the actual table name found in the `tableColumns`.
        // Returns true only if every column resolves to exactly one table and all columns resolve to the same table.
        internal static bool IsFromSingleTable(HashSet<ColumnInfo> referredColumns, Dictionary<string, HashSet<string>> tableColumns)
        {
            var lst = new List<string>();
            foreach (var rc in referredColumns)
            {
                List<string> allPossibleTableNames;  
                // An unprefixed column matches every table that has that column name; a prefixed
                // one must also match the table name, ignoring case.
                if (string.IsNullOrEmpty(rc.OwnerTableIdentifier ))
                    allPossibleTableNames = tableColumns.Where(tc => tc.Value.Contains(rc.ColumnName)).Select(tc => tc.Key).ToList();
                else
                    allPossibleTableNames = tableColumns.Where(tc => string.Equals(tc.Key, rc.OwnerTableIdentifier, StringComparison.InvariantCultureIgnoreCase) && tc.Value.Contains(rc.ColumnName)).Select(tc => tc.Key).ToList();

                // No match, or an ambiguous unprefixed name, fails at once. For example, a column
                // id present in both t1 and t2 gives two candidates, so the method returns false.
                if (allPossibleTableNames.Count != 1)
                    return false;

                lst.Add(allPossibleTableNames.First());
            }

            // An empty referredColumns leaves lst empty, so Distinct().Count() is 0 and the result
            // is false.
            if (lst.Distinct().Count() == 1)
                return true;

            return false;
        }

        /// <summary>
        /// Output of Optimize; each accepted leaf is added to exactly one of these lists.
        /// </summary>
        public class JoinConstraintOptimizationResult
        {
            public List<IExpression> PureConstantExpressions = new List<IExpression>();
            public List<IExpression> LeftTable_HalfConstantExpressions = new List<IExpression>();
            public List<IExpression> RightTable_HalfConstantExpressions = new List<IExpression>();
            /// <summary>
            /// Each tuple holds the left-table expression first and the right-table expression
            /// second.
            /// </summary>
            public List<(IExpression, IExpression)> EquationExpressions = new List<(IExpression, IExpression)>();
        }
    }
}
