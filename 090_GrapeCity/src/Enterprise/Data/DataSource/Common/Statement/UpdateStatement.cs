/*
 * Describes an UPDATE by its target table, its column assignments and a WHERE expression; Type
 * always reports Update.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Statement
{
    public class UpdateStatement : ISQLStatement
    {
        public StatementType Type => StatementType.Update;
        public IList<AssignExpression> Assignments { get; set; }
        public QualifiedTableName Table { get; set; }
        public IExpression Where { get; set; }
    }
}
