/*
 * Expression node for an operation, made of an Operator string, an OperationType and operand
 * expressions kept in SubExpressions, which is a plain list backed by a private field.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
	public class OperationExpression : IExpression
	{
		private IList<IExpression> _subExpressions;

		public ExpressionType Type
		{
			get
			{
				return ExpressionType.Operation;
			}
		}

		public string Operator { get; set; }

		public OperationType OperationType { get; set; }

		public IList<IExpression> SubExpressions
		{
			get
			{
				return _subExpressions;
			}
			set
			{
				_subExpressions = value;
			}
		}
	}
}
