// Stand-in for the designer host's side of the SDK (Microsoft.DotNet.DesignTools.Client / .Extensibility), which is not served:
// it finds the exported endpoints and notifications of a protocol assembly and carries messages between the two processes
// over a data pipe.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;

namespace Microsoft.DotNet.DesignTools.Extensibility
{
    /// <summary>The exports of a protocol assembly, by name, as the host composes them.</summary>
    public sealed class ExportCatalog
    {
        public ExportCatalog(Assembly assembly)
        {
            Endpoints = Create<Endpoint, ExportEndpointAttribute>(assembly).ToDictionary(e => e.Name);
            Notifications = Create<Notification, ExportNotificationAttribute>(assembly).ToDictionary(n => n.Name);
        }

        public IDictionary<string, Endpoint> Endpoints { get; private set; }

        public IDictionary<string, Notification> Notifications { get; private set; }

        private static IEnumerable<T> Create<T, TExport>(Assembly assembly) where TExport : Attribute
        {
            return assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(T).IsAssignableFrom(t) && t.IsDefined(typeof(TExport), false))
                .Select(t => (T)Activator.CreateInstance(t, true));
        }
    }
}

namespace Microsoft.DotNet.DesignTools.Client
{
    /// <summary>Hands a message to the other process: writes it into a pipe and reads it back through its export.</summary>
    public static class PipeTransport
    {
        public static Request Send(Endpoint endpoint, Request request)
        {
            var pipe = new DataPipe();
            request.WriteTo(pipe.CreateWriter());
            return endpoint.ReadRequest(pipe.CreateReader());
        }

        public static Response Send(Endpoint endpoint, Response response)
        {
            var pipe = new DataPipe();
            response.WriteTo(pipe.CreateWriter());
            return endpoint.ReadResponse(pipe.CreateReader());
        }

        public static NotificationData Send(Notification notification, NotificationData data)
        {
            var pipe = new DataPipe();
            data.WriteTo(pipe.CreateWriter());
            return notification.ReadData(pipe.CreateReader());
        }
    }
}
