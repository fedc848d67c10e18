namespace C1.Web.Api.Storage
{
    /// <summary>
    /// A directory kept by a storage provider.
    /// </summary>
    public interface IDirectoryStorage
    {
    }
}
