/*
 * Source loader contract: check whether a connection string fits, open its data as a stream,
 * describe it.
 */
using System;
using System.IO;

namespace GrapeCity.Enterprise.Data.DataSource.Extension
{
    public interface ILoadSource: System.ICloneable
    {
        bool CouldLoad(string connectionString, string key);
        Stream Load(string connectionString);
        string GetDescription(string connectionString);

    }
}
