// Stand-in for the designer SDK's value serializers (Microsoft.DotNet.DesignTools.Protocol.Values), which are not served.
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;

namespace Microsoft.DotNet.DesignTools.Protocol.Values
{
    /// <summary>Carries a value of type <typeparamref name="T"/> across the pipe.</summary>
    public abstract class ValueSerializer<T>
    {
        protected abstract T Deserialize(IDataPipeReader reader);

        protected abstract void Serialize(T value, IDataPipeWriter writer);
    }
}

namespace Microsoft.DotNet.DesignTools.Protocol.Values.Primitives
{
    // The serializers of primitive values are the pipe's own (strings, Int32, objects by handle).
    internal static class PrimitiveValues { }
}

namespace Microsoft.DotNet.DesignTools.Protocol.DataPipe.Primitives
{
    // The pipe's primitive reads and writes stand in DataPipe.
    internal static class PrimitiveReads { }
}
