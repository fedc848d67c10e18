// Stand-in for the designer SDK's value serializers (Microsoft.DotNet.DesignTools.Protocol.Values), which are not served.
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;

namespace Microsoft.DotNet.DesignTools.Protocol.Values
{
    /// <summary>Carries a value of type <typeparamref name="T"/> across the pipe.</summary>
    public abstract class ValueSerializer<T>
    {
        protected abstract T Deserialize(IDataPipeReader reader);

        protected abstract void Serialize(T value, IDataPipeWriter writer);

        /// <summary>What the host does with a value of <typeparamref name="T"/>: writes it at one end and reads it at the other.</summary>
        public T Send(T value)
        {
            var pipe = new DataPipe.DataPipe();
            Serialize(value, pipe.CreateWriter());
            return Deserialize(pipe.CreateReader());
        }
    }

    /// <summary>Marks a value serializer the designer host composes.</summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class ExportValueSerializerAttribute : System.Attribute { }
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
