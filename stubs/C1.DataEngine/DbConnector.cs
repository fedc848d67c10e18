// Stand-in for C1.DataEngine's DbConnector: imports a command's rows into a workspace table.
using System;
using System.Data.Common;

namespace C1.DataEngine
{
    /// <summary>
    /// Imports the rows a command reads from a connection into a base table of a workspace.
    /// </summary>
    public class DbConnector
    {
        private readonly Workspace _workspace;
        private readonly DbConnection _connection;
        private readonly DbCommand _command;

        public DbConnector(Workspace workspace, DbConnection connection, DbCommand command)
        {
            _workspace = workspace;
            _connection = connection;
            _command = command;
        }

        /// <summary>
        /// Runs the command on the open connection and stores its rows as the table
        /// <paramref name="name"/>; a positive <paramref name="limit"/> keeps only that many rows.
        /// </summary>
        public void GetData(string name, long limit)
        {
            var data = new DataList();
            using (var reader = _command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    data.Columns.Add(new Column { Name = reader.GetName(i), DataType = reader.GetFieldType(i).FullName });
                }
                while ((limit <= 0 || data.Rows.Count < limit) && reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    data.Rows.Add(Array.ConvertAll(values, v => v is DBNull ? null : v));
                }
            }
            _workspace.SetData(name, data);
        }
    }
}
