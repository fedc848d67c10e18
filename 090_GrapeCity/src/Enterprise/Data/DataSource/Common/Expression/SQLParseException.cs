/*
 * Exception type that only passes its message to the base Exception.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
	public class SQLParseException : Exception
	{
		public SQLParseException(string message) : base(message)
		{ }
	}
}
