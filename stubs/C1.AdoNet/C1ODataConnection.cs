// Stand-in for the OData ADO.NET connection (see RemoteServiceConnection).
namespace C1.AdoNet.OData
{
    public class C1ODataConnection : RemoteServiceConnection
    {
        public C1ODataConnection(string connectionString) : base("OData", connectionString)
        {
        }
    }
}
