using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core;

namespace GrapeCity.Data.DataSource.Common.Function
{
    /// <summary>
    /// The built-in functions of the in-memory executor, by name (case ignored): the aggregates,
    /// which read a column over all rows of a group, and the scalar functions with their overloads.
    /// </summary>
    internal static class FunctionLibrary
    {
        /// <summary>
        /// Given the argument's type, each aggregate gives its result type and its implementation
        /// over the argument's values; NULLs are skipped, and an empty input gives NULL (COUNT 0).
        /// </summary>
        public static readonly Dictionary<string, Func<Type, (Type, Func<IEnumerable<object>, object>)>> Aggregates =
            new Dictionary<string, Func<Type, (Type, Func<IEnumerable<object>, object>)>>(StringComparer.InvariantCultureIgnoreCase)
            {
                { "COUNT", t => (typeof(long), values => (long)values.Count(v => !FunctionHelper.IsNull(v))) },
                { "SUM", t => Numeric(t, CompilerHelper.IsInteger(t) ? typeof(long) : t == typeof(decimal) ? typeof(decimal) : typeof(double), (type, values) =>
                    type == typeof(long) ? values.Sum(Convert.ToInt64) : type == typeof(decimal) ? (object)values.Sum(Convert.ToDecimal) : values.Sum(Convert.ToDouble)) },
                { "AVG", t => Numeric(t, t == typeof(decimal) ? typeof(decimal) : typeof(double), (type, values) =>
                    type == typeof(decimal) ? values.Average(Convert.ToDecimal) : (object)values.Average(Convert.ToDouble)) },
                { "MIN", t => (t, values => Pick(values, c => c < 0)) },
                { "MAX", t => (t, values => Pick(values, c => c > 0)) }
            };

        /// <summary>
        /// NULLs are dropped first. No values left gives NULL, so SUM over no rows is NULL, not 0.
        /// impl works in the result type: SUM of int adds as long.
        /// </summary>
        private static (Type, Func<IEnumerable<object>, object>) Numeric(Type argumentType, Type resultType, Func<Type, List<object>, object> impl)
        {
            return (resultType, values =>
            {
                var list = values.Where(v => !FunctionHelper.IsNull(v)).ToList();
                return list.Count == 0 ? DBNull.Value : impl(resultType, list);
            });
        }

        /// <summary>
        /// better is strict, so the first of equal values is kept. Compare(...).Value throws
        /// InvalidOperationException when two values cannot be ordered.
        /// </summary>
        private static object Pick(IEnumerable<object> values, Func<int, bool> better)
        {
            object result = DBNull.Value;
            foreach (var v in values.Where(v => !FunctionHelper.IsNull(v)))
            {
                // DBNull.Value is a single instance, so the reference test tells that nothing has
                // been picked yet.
                if (result == DBNull.Value || better(CompilerHelper.Compare(v, result).Value))
                {
                    result = v;
                }
            }
            return result;
        }

        /// <summary>
        /// Each name maps to its overloads, and MatchSignature picks one by the compiled arguments.
        /// SUBSTRING is 1-based: ('abcdef', 2, 3) gives "bcd". A start below 1 reads from the first
        /// character without shortening the length, and a start past the end gives "". ROUND rounds
        /// halves away from zero: 2.5 gives 3 and -2.5 gives -3.
        /// </summary>
        public static readonly Dictionary<string, FunctionDef[]> Functions = new Dictionary<string, FunctionDef[]>(StringComparer.InvariantCultureIgnoreCase)
        {
            { "UPPER", new[] { Def("UPPER(string)", (string s) => s.ToUpperInvariant(), Fixed<string>("value")) } },
            { "LOWER", new[] { Def("LOWER(string)", (string s) => s.ToLowerInvariant(), Fixed<string>("value")) } },
            { "TRIM", new[] { Def("TRIM(string)", (string s) => s.Trim(), Fixed<string>("value")) } },
            { "LENGTH", new[] { Def("LENGTH(string)", (string s) => s.Length, Fixed<string>("value")) } },
            { "LEN", new[] { Def("LEN(string)", (string s) => s.Length, Fixed<string>("value")) } },
            { "SUBSTRING", new[] { Def("SUBSTRING(string, int[, int])", (string s, int start, int length) =>
                start > s.Length ? string.Empty : s.Substring(Math.Max(start, 1) - 1, Math.Min(length, s.Length - Math.Max(start, 1) + 1)),
                Fixed<string>("value"), Fixed<int>("start"), new ParameterDef("length", typeof(int), int.MaxValue, ParameterType.Optional)) } },
            { "CONCAT", new[] { Def("CONCAT(string, ...)", (string[] items) => string.Concat(items), new ParameterDef("items", typeof(string[]), null, ParameterType.Params)) } },
            { "ABS", new[] { Def("ABS(long)", (long v) => Math.Abs(v), Fixed<long>("value")), Def("ABS(double)", (double v) => Math.Abs(v), Fixed<double>("value")) } },
            { "ROUND", new[] { Def("ROUND(double[, int])", (double v, int digits) => Math.Round(v, digits, MidpointRounding.AwayFromZero),
                Fixed<double>("value"), new ParameterDef("digits", typeof(int), 0, ParameterType.Optional)) } },
            { "COALESCE", new[] { Def("COALESCE(object, ...)", (object[] items) => items.FirstOrDefault(i => !FunctionHelper.IsNull(i)) ?? DBNull.Value,
                new ParameterDef("items", typeof(object[]), null, ParameterType.Params).ConfigNullValueStrategy(true, false)) } }
        };

        /// <summary>
        /// A Fixed parameter is required and has no default.
        /// </summary>
        private static ParameterDef Fixed<T>(string name)
        {
            return new ParameterDef(name, typeof(T), null, ParameterType.Fixed);
        }

        /// <summary>
        /// The result type comes from TResult, so LENGTH and LEN are typed int.
        /// </summary>
        private static FunctionDef Def<T1, TResult>(string signature, Func<T1, TResult> impl, params ParameterDef[] parameters)
        {
            return new FunctionDef { Signature = signature, Parameters = parameters.ToList(), Implement = ExpressionCompilationHelper.Signature(impl), ResultValueType = typeof(TResult) };
        }

        private static FunctionDef Def<T1, T2, TResult>(string signature, Func<T1, T2, TResult> impl, params ParameterDef[] parameters)
        {
            return new FunctionDef { Signature = signature, Parameters = parameters.ToList(), Implement = ExpressionCompilationHelper.Signature(impl), ResultValueType = typeof(TResult) };
        }

        private static FunctionDef Def<T1, T2, T3, TResult>(string signature, Func<T1, T2, T3, TResult> impl, params ParameterDef[] parameters)
        {
            return new FunctionDef { Signature = signature, Parameters = parameters.ToList(), Implement = ExpressionCompilationHelper.Signature(impl), ResultValueType = typeof(TResult) };
        }
    }
}
