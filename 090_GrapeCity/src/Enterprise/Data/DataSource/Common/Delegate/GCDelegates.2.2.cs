/*
 * Declares delegate types, generic over a data model, for running a SelectStatement to produce
 * that model and for reading (string, Type) pairs from a model.
 */
using System;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Delegate
{
	public class GCDelegates<TDataModel>
	{
		public delegate TDataModel ExecutePrimitiveQueryDelegate(SelectStatement select);

		public delegate (string, Type)[] RetrieveColumnsDelegate(TDataModel dataModel);

	}
}
