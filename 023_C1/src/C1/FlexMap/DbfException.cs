/*
 * Internal exception type whose constructors just forward message and inner exception to
 * Exception.
 */
using System;

namespace C1.FlexMap
{
	internal class DbfException : Exception
	{
		public DbfException() : base() { }
		public DbfException(string msg) : base(msg) { }
		public DbfException(string msg, Exception internalException) : base(msg, internalException) { }
	}
}
