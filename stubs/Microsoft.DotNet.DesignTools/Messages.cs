// Stand-in for the designer SDK's message bases (requests, responses, notifications and their exports), which are not served.
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;

namespace Microsoft.DotNet.DesignTools.Protocol
{
    /// <summary>A value that crosses the pipe as named properties.</summary>
    public abstract class PipeMessage
    {
        protected PipeMessage() { }

        protected PipeMessage(IDataPipeReader reader) { ReadProperties(reader); }

        public void WriteTo(IDataPipeWriter writer) { WriteProperties(writer); }

        protected abstract void ReadProperties(IDataPipeReader reader);

        protected abstract void WriteProperties(IDataPipeWriter writer);
    }
}

namespace Microsoft.DotNet.DesignTools.Protocol.Endpoints
{
    public abstract class Request : PipeMessage
    {
        protected Request() { }
        protected Request(IDataPipeReader reader) : base(reader) { }
    }

    public abstract class Response : PipeMessage
    {
        protected Response() { }
        protected Response(IDataPipeReader reader) : base(reader) { }
    }

    /// <summary>A call from one designer process to the other, routed by <see cref="Name"/>.</summary>
    public abstract class Endpoint
    {
        public abstract string Name { get; }
        public abstract Request ReadRequest(IDataPipeReader reader);
        public abstract Response ReadResponse(IDataPipeReader reader);
    }

    public abstract class Endpoint<TRequest, TResponse> : Endpoint where TRequest : Request where TResponse : Response
    {
        protected abstract TRequest CreateRequest(IDataPipeReader reader);
        protected abstract TResponse CreateResponse(IDataPipeReader reader);
        public override Request ReadRequest(IDataPipeReader reader) { return CreateRequest(reader); }
        public override Response ReadResponse(IDataPipeReader reader) { return CreateResponse(reader); }
    }

    /// <summary>Marks an endpoint the designer host looks up by name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportEndpointAttribute : Attribute { }
}

namespace Microsoft.DotNet.DesignTools.Protocol.Notifications
{
    public abstract class NotificationData : PipeMessage
    {
        protected NotificationData() { }
        protected NotificationData(IDataPipeReader reader) : base(reader) { }
    }

    /// <summary>A one-way message from the designer server to the client, routed by <see cref="Name"/>.</summary>
    public abstract class Notification
    {
        public abstract string Name { get; }
        public abstract NotificationData ReadData(IDataPipeReader reader);
    }

    public abstract class Notification<TData> : Notification where TData : NotificationData
    {
        protected abstract TData CreateNotificationData(IDataPipeReader reader);
        public override NotificationData ReadData(IDataPipeReader reader) { return CreateNotificationData(reader); }
    }

    /// <summary>Handles a notification the server sent about the proxy's object.</summary>
    public delegate void NotificationHandler<TData>(object sender, string name, TData data) where TData : NotificationData;

    /// <summary>Marks a notification the designer host looks up by name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportNotificationAttribute : Attribute { }
}
