using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlParse;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;
using Xunit;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Tests
{
    public class ExecutorTests
    {
        [Fact]
        public void ExpressionEvaluator_CompilesFormulaWithVariablesAndFunctions()
        {
            var evaluator = new ExpressionEvaluator(name => name == "s" ? typeof(string) : typeof(long)).Compile("a * 2 + b + length(s) + a");
            Assert.Equal(new[] { "a", "b", "s" }, evaluator.VariableInfoList.Select(v => v.Name));
            Assert.Equal(typeof(long), evaluator.ResultType);
            Assert.Equal(3L * 2 + 4 + 5 + 3, evaluator.Invoke(3L, 4L, "hello"));
            Assert.Equal(DBNull.Value, evaluator.Invoke(3L, DBNull.Value, "x"));

            var evaluatorOf = new ExpressionEvaluator(name => typeof(long));
            Assert.Equal(GcErrorCode.Common_Expression_CannotBeConstant, Assert.Throws<GcException>(() => evaluatorOf.Compile("1 + 2")).ErrorCode);
            Assert.Equal(GcErrorCode.Data_Common_ExpressionEvaluator_WrongExpressionText, Assert.Throws<GcException>(() => evaluatorOf.Compile("a, b")).ErrorCode);
            Assert.Equal(GcErrorCode.FunctionInvalidArgument, Assert.Throws<GcException>(() => evaluatorOf.Compile("nosuch(a)")).ErrorCode);
        }

        /// <summary>
        /// Rows a source can hand out only once.
        /// </summary>
        private class OnceRows : IEnumerable<object[]>
        {
            private bool _read;

            public IEnumerator<object[]> GetEnumerator()
            {
                if (_read) throw new InvalidOperationException("read twice");
                _read = true;
                return new List<object[]> { new object[] { 3L }, new object[] { 9L } }.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        [Fact]
        public void MemorySqlExecutor_BuffersOneTimeSourceForAggregatesInAnyColumn()
        {
            var table = new SourceTable(true) { TableName = "t", Columns = new[] { ("a", typeof(long)) }, Rows = new OnceRows() };
            var select = (SelectStatement)new GCSqlParser().Parse("select 'k' as k, max(a) mx, min(a) mn from t");
            var rows = new MemorySqlExecutor(new[] { table }).Execute(select).GetRows().Select(r => r.ToArray()).ToList();
            Assert.Equal(new[] { new object[] { "k", 9L, 3L } }, rows);
        }

        [Theory]
        [InlineData("select x.a, y.a from t x join t y on x.a = y.a", 2)]
        [InlineData("select a from t union all select a from t", 4)]
        public void MemorySqlExecutor_BuffersOneTimeSourceReadTwiceByJoinOrUnion(string sql, int count)
        {
            var table = new SourceTable(true) { TableName = "t", Columns = new[] { ("a", typeof(long)) }, Rows = new OnceRows() };
            var select = (SelectStatement)new GCSqlParser().Parse(sql);
            Assert.Equal(count, new MemorySqlExecutor(new[] { table }).Execute(select).GetRows().Count());
        }

        [Fact]
        public void MemorySqlExecutor_AppliesLimitAfterDistinctAggregatesAndUnion()
        {
            var table = new SourceTable(false) { TableName = "t", Columns = new[] { ("a", typeof(long)) }, Rows = new[] { new object[] { 1L }, new object[] { 1L }, new object[] { 2L } } };
            var executor = new MemorySqlExecutor(new[] { table });
            var distinct = (SelectStatement)new GCSqlParser().Parse("select distinct a from t order by a limit 2");
            Assert.Equal(new[] { new object[] { 1L }, new object[] { 2L } }, executor.Execute(distinct).GetRows().Select(r => r.ToArray()));
            var count = (SelectStatement)new GCSqlParser().Parse("select count(a) from t limit 1");
            Assert.Equal(new[] { new object[] { 3L } }, executor.Execute(count).GetRows().Select(r => r.ToArray()));
            var union = (SelectStatement)new GCSqlParser().Parse("select a from t union all select a from t order by a desc limit 3 offset 1");
            Assert.Equal(new[] { new object[] { 2L }, new object[] { 1L }, new object[] { 1L } }, executor.Execute(union).GetRows().Select(r => r.ToArray()));
        }

        [Fact]
        public void MemorySqlExecutor_RefusesUnaliasedSubqueryAndMissingParameter()
        {
            var table = new SourceTable(false) { TableName = "t", Columns = new[] { ("a", typeof(long)) }, Rows = new[] { new object[] { 1L } } };
            var executor = new MemorySqlExecutor(new[] { table });
            var subquery = (SelectStatement)new GCSqlParser().Parse("select a from (select a from t)");
            Assert.Equal(GcErrorCode.Data_Common_ExpressionRunner_SubqueryMustHasAlias, Assert.Throws<GcException>(() => executor.Execute(subquery)).ErrorCode);
            var withParameter = (SelectStatement)new GCSqlParser().Parse("select a from t where a = @p");
            var error = Assert.Throws<GcException>(() => executor.Execute(withParameter, new Dictionary<string, object> { { "@q", 1 } }).GetRows().ToList());
            Assert.Equal(GcErrorCode.Data_Common_SqlExecutor_ParameterValueMissing, error.ErrorCode);
        }

        [Fact]
        public void MemorySqlExecutor_RunsWithANullParameter()
        {
            var table = new SourceTable(false) { TableName = "t", Columns = new[] { ("a", typeof(long)) }, Rows = new[] { new object[] { 1L } } };
            var select = (SelectStatement)new GCSqlParser().Parse("select a, @p as p from t");
            var rows = new MemorySqlExecutor(new[] { table }).Execute(select, new Dictionary<string, object> { { "@p", null } }).GetRows().Select(r => r.ToArray()).ToList();
            Assert.Equal(new[] { new object[] { 1L, DBNull.Value } }, rows);
        }
    }
}
