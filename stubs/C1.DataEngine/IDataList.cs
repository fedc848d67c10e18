// Stand-in for C1.DataEngine's IDataList: the rows of a table or query.
using System.Collections.Generic;

namespace C1.DataEngine
{
    /// <summary>
    /// The rows of a table or query, each an array of values in the order of <see cref="Columns"/>.
    /// </summary>
    public interface IDataList
    {
        List<Column> Columns { get; }

        List<object[]> Rows { get; }
    }
}
