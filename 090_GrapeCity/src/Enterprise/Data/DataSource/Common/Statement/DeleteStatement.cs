/*
 * Describes a DELETE by its target table and a WHERE expression; Type always reports Delete.
 */
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Statement
{
    public class DeleteStatement : ISQLStatement
    {
        public StatementType Type => StatementType.Delete;
        public QualifiedTableName Table { get; set; }
        public IExpression Where { get; set; }
    }
}
