/*
 * Describes an INSERT by its target table, column names and Values, a list of rows where each row
 * is a list of expressions.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Statement
{
    public class InsertStatement : ISQLStatement
    {
        public StatementType Type => StatementType.Insert;
        public QualifiedTableName Table { get; set; }
        public IList<string> Columns { get; set; }
        public IList<IList<IExpression>> Values { get; set; }
    }
}
