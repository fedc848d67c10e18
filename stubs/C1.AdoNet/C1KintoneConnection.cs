// Stand-in for the kintone ADO.NET connection (see RemoteServiceConnection).
namespace C1.AdoNet.Kintone
{
    public class C1KintoneConnection : RemoteServiceConnection
    {
        public C1KintoneConnection(string connectionString) : base("kintone", connectionString)
        {
        }
    }
}
