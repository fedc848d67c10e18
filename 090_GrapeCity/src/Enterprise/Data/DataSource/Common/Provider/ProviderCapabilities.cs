/*
 * Bundles the delegates a data provider supplies: predicates stating which query clauses it can
 * evaluate, and functions that run a raw query into a T result and list column schemas. Each
 * property is a plain settable delegate that stays null unless assigned, so invoking an unassigned
 * one throws NullReferenceException.
 */
using GrapeCity.Enterprise.Data.DataSource.Common.Delegate;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression.Join;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Provider
{
    public class ProviderCapabilities<T>
    {
        #region 基本能力
        public GCDelegates.SupportColumnExpressionDelegate SupportColumnExpression { get; set; }
        public GCDelegates.SupportWhereDelegate SupportWhere { get; set; }
        public GCDelegates.SupportGroupByDelegate SupportGroupBy { get; set; }
        public GCDelegates.SupportOrderByDelegate SupportOrderBy { get; set; }
        public GCDelegates.SupportLimitDelegate SupportLimit { get; set; }
        public GCDelegates.SupportJoinDelegate SupportJoin { get; set; }
        #endregion

        #region 重要功能
        public GCDelegates<T>.ExecutePrimitiveQueryDelegate RetrieveData { get; set; }
        public GCDelegates<T>.RetrieveColumnsDelegate RetrieveColumns { get; set; }
        #endregion
    }
}
