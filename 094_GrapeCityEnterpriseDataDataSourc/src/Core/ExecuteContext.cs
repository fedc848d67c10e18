using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Data.DataSource.Common.Function;
using GrapeCity.Enterprise.Data.DataSource.Common.Abstraction.Helper;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression.ExpressionExtensions;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    /// <summary>
    /// Compiles one expression over the rows of a data context into a CompiledFunc. A column reads
    /// a row, a literal or parameter is a constant, an aggregate reads the whole sequence of rows
    /// (DataScope); an operation over parts of several kinds takes the widest kind.
    /// </summary>
    internal class ExecuteContext<TRow> : IMakeFunc
    {
        private readonly ExecuteDataContext<TRow> _dataContext;
        private readonly IExpression _expression;

        public ExecuteContext(ExecuteDataContext<TRow> dataContext, IExpression expression)
        {
            _dataContext = dataContext;
            _expression = expression;
        }

        public CompiledFunc MakeFunc()
        {
            return Compile(_expression);
        }

        private CompiledFunc Compile(IExpression expression)
        {
            switch (expression)
            {
                case ColumnExpression column:
                    // A column that stands for an expression, such as a select-list alias,
                    // compiles that expression and reads no cell of its own.
                    return column.IsExpression ? Compile(column.SubExpressions[0]) : CompileColumn(column);
                case LiteralValueExpression literal:
                    return Constant(ReadLiteral(literal));
                case ParamExpression param:
                    {
                        var (value, type) = _dataContext.FuncGetParamValueAndType(param.ParamName);
                        // A missing value becomes DBNull because Constant calls GetType on its
                        // value, and null would throw there.
                        var constant = Constant(value ?? DBNull.Value);
                        // A byte[] is one binary value, not a list, so it keeps SingleValue. Other
                        // arrays give their items, with the element type as result type.
                        if (type != null && type.IsArray && type != typeof(byte[]))
                        {
                            constant.FunctionOutputType = CompiledFunctionOutputType.MultipleValues;
                            constant.ResultValueType = type.GetElementType();
                        }
                        return constant;
                    }
                case OperationExpression operation:
                    return CompileOperation(operation);
                case FunctionExpression function:
                    return CompileFunction(function);
                case BetweenExpression between:
                    {
                        var parts = between.SubExpressions.Select(Compile).ToArray();
                        // Both ends are inclusive: a[0] >= a[1] AND a[0] <= a[2]. A NULL in either
                        // comparison flows through And.
                        return Combine(typeof(bool), a => And(Cmp(a[0], a[1], c => c >= 0), Cmp(a[0], a[2], c => c <= 0)), parts);
                    }
                case CaseWhenExpression caseWhen:
                    return CompileCase(caseWhen);
                case ListExpression list:
                    {
                        var items = list.SubExpressions.Select(Compile).ToArray();
                        // An array parameter in the list, as in "IN (@ids)", gives its items.
                        var listFunc = Combine(items.Select(i => i.ResultValueType).FirstOrDefault(t => t != typeof(DBNull)) ?? typeof(object),
                            a => a.SelectMany(v => v is Array array && !(v is byte[]) ? array.Cast<object>() : new[] { v }).ToArray(), items);
                        // The item type is the first one that is not DBNull. An all-NULL or empty
                        // list gives object.
                        listFunc.FunctionOutputType = CompiledFunctionOutputType.MultipleValues;
                        return listFunc;
                    }
                default:
                    throw new GcException(GcErrorCode.NotSupport).AddInfo("ExpressionType", expression?.Type.ToString() ?? "null");
            }
        }

        private CompiledFunc CompileColumn(ColumnExpression column)
        {
            var identity = new ColumnIdentity { ColumnName = column.ColumnName, OwnerTableIdentifier = column.TableIdentifier() };
            var info = _dataContext.FuncGetColumnInfo(identity);
            // Contexts that only classify expressions give no accessor; their functions never run.
            var getter = _dataContext.MakeFuncGetRowCell?.Invoke(identity);
            // A column whose type is unknown is typed as object.
            return new CompiledFunc
            {
                Function = row => getter((TRow)row),
                FunctionInputType = CompiledFunctionInputType.DataRow,
                FunctionOutputType = CompiledFunctionOutputType.SingleValue,
                ResultValueType = info.DataType ?? typeof(object),
                ReferredColumns = new HashSet<ColumnInfo> { info }
            };
        }

        private static object ReadLiteral(LiteralValueExpression literal)
        {
            switch (literal.ValueType)
            {
                case LiteralValueType.Integer:
                    // long.Parse throws OverflowException past the long range.
                    long value = long.Parse(literal.Value, CultureInfo.InvariantCulture);
                    // Values that fit in an int are narrowed: "5" gives int 5, while "3000000000"
                    // stays long.
                    return value >= int.MinValue && value <= int.MaxValue ? (object)(int)value : value;
                case LiteralValueType.Real:
                    return double.Parse(literal.Value, CultureInfo.InvariantCulture);
                case LiteralValueType.Boolean:
                    return bool.Parse(literal.Value);
                case LiteralValueType.String:
                    return literal.Value;
                default:
                    // Any other literal kind reads as NULL.
                    return DBNull.Value;
            }
        }

        /// <summary>
        /// The value must not be null, since GetType is called on it. Callers pass DBNull.Value
        /// instead.
        /// </summary>
        private static CompiledFunc Constant(object value)
        {
            return new CompiledFunc
            {
                Function = o => value,
                FunctionInputType = CompiledFunctionInputType.Constant,
                FunctionOutputType = CompiledFunctionOutputType.SingleValue,
                ResultValueType = value.GetType(),
                ReferredColumns = new HashSet<ColumnInfo>()
            };
        }

        /// <summary>
        /// Applies op to the values of the parts. Inside an aggregate's scope a row-level part reads
        /// the first row of the group; a constant result is computed once.
        /// </summary>
        private static CompiledFunc Combine(Type resultType, Func<object[], object> op, params CompiledFunc[] parts)
        {
            // DataScope wins if any part reads the scope. Constant applies only when every part is
            // constant, which includes an empty parts array. Anything else reads a row.
            var inputType = parts.Any(p => p.FunctionInputType == CompiledFunctionInputType.DataScope) ? CompiledFunctionInputType.DataScope
                : parts.All(p => p.FunctionInputType == CompiledFunctionInputType.Constant) ? CompiledFunctionInputType.Constant
                : CompiledFunctionInputType.DataRow;
            // Inside a scope, a row-level part is given the group's rows. FirstRow turns those
            // rows into the first row's value.
            var fns = parts.Select(p => inputType == CompiledFunctionInputType.DataScope && p.FunctionInputType == CompiledFunctionInputType.DataRow
                ? FirstRow(p.Function) : p.Function).ToArray();
            Func<object, object> fn = o =>
            {
                var args = new object[fns.Length];
                for (int i = 0; i < fns.Length; i++)
                {
                    args[i] = fns[i](o);
                }
                return op(args);
            };
            // The constant is computed here, once, while compiling. An exception from op, such as
            // division by zero, is thrown at compile time.
            if (inputType == CompiledFunctionInputType.Constant)
            {
                var value = fn(null);
                fn = o => value;
            }
            return new CompiledFunc
            {
                Function = fn,
                FunctionInputType = inputType,
                FunctionOutputType = CompiledFunctionOutputType.SingleValue,
                ResultValueType = resultType,
                ReferredColumns = ExpressionCompilationHelper.CombineReferredColumns(parts.ToList())
            };
        }

        private static Func<object, object> FirstRow(Func<object, object> rowFunc)
        {
            return rows =>
            {
                // An empty group gives NULL rather than calling the row function.
                var first = ((IEnumerable)rows).Cast<object>().FirstOrDefault();
                return first == null ? DBNull.Value : rowFunc(first);
            };
        }

        private CompiledFunc CompileOperation(OperationExpression operation)
        {
            // Operators match whatever their case, so "and" and "AND" compile alike.
            string op = operation.Operator.ToUpperInvariant();
            var parts = operation.SubExpressions.Select(Compile).ToArray();
            switch (op)
            {
                case "AND":
                    return Combine(typeof(bool), a => And(a[0], a[1]), parts);
                case "OR":
                    // OR is NOT(NOT a AND NOT b). This keeps three-valued logic: TRUE OR NULL is
                    // TRUE, and FALSE OR NULL is NULL.
                    return Combine(typeof(bool), a => Not(And(Not(a[0]), Not(a[1]))), parts);
                case "NOT":
                    return Combine(typeof(bool), a => Not(a[0]), parts);
                case "IS NULL":
                    return Combine(typeof(bool), a => FunctionHelper.IsNull(a[0]), parts);
                case "IS NOT NULL":
                    return Combine(typeof(bool), a => !FunctionHelper.IsNull(a[0]), parts);
                case "=":
                case "==":
                    return Combine(typeof(bool), a => Cmp(a[0], a[1], c => c == 0), parts);
                case "!=":
                case "<>":
                    return Combine(typeof(bool), a => Cmp(a[0], a[1], c => c != 0), parts);
                case ">":
                    return Combine(typeof(bool), a => Cmp(a[0], a[1], c => c > 0), parts);
                case ">=":
                    return Combine(typeof(bool), a => Cmp(a[0], a[1], c => c >= 0), parts);
                case "<":
                    return Combine(typeof(bool), a => Cmp(a[0], a[1], c => c < 0), parts);
                case "<=":
                    return Combine(typeof(bool), a => Cmp(a[0], a[1], c => c <= 0), parts);
                case "LIKE":
                case "NOT LIKE":
                    {
                        bool negate = op == "NOT LIKE";
                        // NULL on either side gives NULL, not FALSE. NOT LIKE flips only a real
                        // match result.
                        return Combine(typeof(bool), a => FunctionHelper.IsNull(a[0]) || FunctionHelper.IsNull(a[1])
                            ? DBNull.Value
                            : (object)(LikePattern.ToRegex(Convert.ToString(a[1], CultureInfo.InvariantCulture)).IsMatch(Convert.ToString(a[0], CultureInfo.InvariantCulture)) != negate), parts);
                    }
                case "IN":
                case "NOT IN":
                    {
                        bool negate = op == "NOT IN";
                        // Not keeps NULL, so NOT IN over a NULL result stays NULL.
                        return Combine(typeof(bool), a => negate ? Not(In(a[0], a[1])) : In(a[0], a[1]), parts);
                    }
                case "||":
                    // Any NULL part makes the whole concatenation NULL.
                    return Combine(typeof(string), a => a.Any(FunctionHelper.IsNull) ? DBNull.Value : (object)string.Concat(a.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture))), parts);
                case "+":
                case "-":
                case "*":
                case "/":
                case "%":
                    return CompileArithmetic(op, parts);
                default:
                    throw new GcException(GcErrorCode.NotSupport).AddInfo("Operator", operation.Operator);
            }
        }

        private static CompiledFunc CompileArithmetic(string op, CompiledFunc[] parts)
        {
            // Parts known only to be NULL take no part in choosing the type.
            var types = parts.Select(p => p.ResultValueType).Where(t => t != typeof(DBNull)).ToArray();
            // A + with any string part concatenates: 'a' + 1 gives "a1".
            if (op == "+" && types.Contains(typeof(string)))
            {
                return Combine(typeof(string), a => a.Any(FunctionHelper.IsNull) ? DBNull.Value : (object)string.Concat(a.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture))), parts);
            }
            // The widest kind wins. Float, double or a non-numeric type gives double, then
            // decimal, then long. So int + decimal is decimal, int + int is long, and all-NULL
            // parts give long.
            Type type = types.Any(t => t == typeof(double) || t == typeof(float) || !CompilerHelper.IsNumeric(t)) ? typeof(double)
                : types.Contains(typeof(decimal)) ? typeof(decimal)
                : typeof(long);
            return Combine(type, a =>
            {
                if (a.Any(FunctionHelper.IsNull))
                {
                    return DBNull.Value;
                }
                // One part means unary minus, computed as 0 - x.
                if (a.Length == 1)
                {
                    return Arithmetic(type, "-", Convert.ChangeType(0, type), Convert.ChangeType(a[0], type, CultureInfo.InvariantCulture));
                }
                return Arithmetic(type, op, Convert.ChangeType(a[0], type, CultureInfo.InvariantCulture), Convert.ChangeType(a[1], type, CultureInfo.InvariantCulture));
            }, parts);
        }

        private static object Arithmetic(Type type, string op, object x, object y)
        {
            if (type == typeof(long))
            {
                long l = (long)x, r = (long)y;
                // Integer division truncates, so 7 / 2 is 3. Division or % by zero throws
                // DivideByZeroException, as it does for decimal. Double gives Infinity or NaN
                // instead.
                return op == "+" ? l + r : op == "-" ? l - r : op == "*" ? l * r : op == "/" ? l / r : l % r;
            }
            if (type == typeof(decimal))
            {
                decimal l = (decimal)x, r = (decimal)y;
                return op == "+" ? l + r : op == "-" ? l - r : op == "*" ? l * r : op == "/" ? l / r : l % r;
            }
            double dl = (double)x, dr = (double)y;
            return op == "+" ? dl + dr : op == "-" ? dl - dr : op == "*" ? dl * dr : op == "/" ? dl / dr : dl % dr;
        }

        private static object Cmp(object x, object y, Func<int, bool> test)
        {
            var c = CompilerHelper.Compare(x, y);
            // When Compare gives no order, the comparison is NULL, not FALSE.
            return c.HasValue ? (object)test(c.Value) : DBNull.Value;
        }

        private static object And(object x, object y)
        {
            // FALSE decides before NULL is looked at, so FALSE AND NULL is FALSE, while TRUE AND
            // NULL is NULL.
            if (x is bool bx && !bx || y is bool by && !by)
            {
                return false;
            }
            return FunctionHelper.IsNull(x) || FunctionHelper.IsNull(y) ? DBNull.Value : (object)true;
        }

        private static object Not(object x)
        {
            return FunctionHelper.IsNull(x) ? DBNull.Value : (object)!CompilerHelper.IsTrue(x);
        }

        /// <summary>
        /// True when an item equals the value; NULL when none does but an item or the value is NULL.
        /// </summary>
        private static object In(object value, object list)
        {
            if (FunctionHelper.IsNull(value))
            {
                return DBNull.Value;
            }
            bool sawNull = false;
            // A value that is not an array counts as a one-item list.
            foreach (var item in list is Array array ? array.Cast<object>() : new[] { list })
            {
                var c = CompilerHelper.Compare(value, item);
                if (c == 0)
                {
                    return true;
                }
                // Only a comparison that gives no order counts as NULL. An ordered mismatch does
                // not.
                sawNull |= c == null;
            }
            return sawNull ? DBNull.Value : (object)false;
        }

        private CompiledFunc CompileCase(CaseWhenExpression caseWhen)
        {
            var parts = new List<CompiledFunc>();
            // With an operand this is a simple CASE, comparing the operand with each WHEN. Without
            // one, each WHEN is a condition.
            bool hasOperand = caseWhen.CaseExpression != null;
            if (hasOperand)
            {
                parts.Add(Compile(caseWhen.CaseExpression));
            }
            foreach (var pair in caseWhen.WhenThenPairs)
            {
                parts.Add(Compile(pair.WhenExpression));
                parts.Add(Compile(pair.ThenExpression));
            }
            // Without ELSE the result is NULL.
            var elsePart = caseWhen.ElseExpresson == null ? Constant(DBNull.Value) : Compile(caseWhen.ElseExpresson);
            parts.Add(elsePart);
            int start = hasOperand ? 1 : 0;
            // THEN parts sit at start+1, start+3 and so on; the ELSE part is the last one. With an
            // operand and two pairs, parts are [op, w1, t1, w2, t2, else], so parts 2, 4 and 5 set
            // the type.
            var resultType = parts.Where((p, i) => i >= start && (i - start) % 2 == 1 || p == elsePart)
                .Select(p => p.ResultValueType).FirstOrDefault(t => t != typeof(DBNull)) ?? typeof(DBNull);
            return Combine(resultType, a =>
            {
                // The bound i + 1 < a.Length stops before the last element, which is always the
                // ELSE value.
                for (int i = start; i + 1 < a.Length; i += 2)
                {
                    // In a simple CASE a NULL operand or WHEN never matches, because Compare does
                    // not give 0.
                    bool hit = hasOperand ? CompilerHelper.Compare(a[0], a[i]) == 0 : CompilerHelper.IsTrue(a[i]);
                    if (hit)
                    {
                        return a[i + 1];
                    }
                }
                return a[a.Length - 1];
            }, parts.ToArray());
        }

        private CompiledFunc CompileFunction(FunctionExpression function)
        {
            var args = function.SubExpressions ?? new List<IExpression>();
            if (FunctionLibrary.Aggregates.TryGetValue(function.FunctionName, out var aggregate))
            {
                // COUNT(*) and a call with no arguments count a constant 1 per row.
                bool star = args.Count == 1 && args[0] is KeywordExpression keyword && keyword.Keyword == "*";
                var argument = star || args.Count == 0 ? Constant(1) : Compile(args[0]);
                var argumentFunc = argument.Function;
                var (resultType, impl) = aggregate(argument.ResultValueType);
                return new CompiledFunc
                {
                    Function = rows => impl(((IEnumerable)rows).Cast<object>().Select(argumentFunc)),
                    FunctionInputType = CompiledFunctionInputType.DataScope,
                    FunctionOutputType = CompiledFunctionOutputType.SingleValue,
                    ResultValueType = resultType,
                    ReferredColumns = argument.ReferredColumns
                };
            }
            if (!FunctionLibrary.Functions.TryGetValue(function.FunctionName, out var funcDefs))
            {
                throw new GcException(GcErrorCode.FunctionInvalidArgument).AddInfo("FunctionName", function.FunctionName);
            }
            var inner = args.Select(Compile).ToList();
            var funcDef = ExpressionCompilationHelper.MatchSignature(function.FunctionName, inner, funcDefs);
            var bound = ExpressionCompilationHelper.BindParameters(funcDef.Parameters, inner);
            // DataScope wins over DataRow, which wins over Constant. This is the same order
            // Combine uses.
            var inputType = inner.Any(f => f.FunctionInputType == CompiledFunctionInputType.DataScope) ? CompiledFunctionInputType.DataScope
                : inner.Any(f => f.FunctionInputType == CompiledFunctionInputType.DataRow) ? CompiledFunctionInputType.DataRow
                : CompiledFunctionInputType.Constant;
            return ExpressionCompilationHelper.BuildResultFunc(funcDef, funcDef.Implement(bound), inner, inputType);
        }
    }
}
