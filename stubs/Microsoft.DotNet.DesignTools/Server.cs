// Stand-in for the out-of-process designer's server (WinFormsSurface.*), which is not served: the designers run on a
// design surface beside the real controls, their designer names are routed to the exported designers, and their
// notifications and requests cross a data pipe to the client (Microsoft.DotNet.DesignTools.Client.DesignToolsClient).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Client;
using CollectionEditor = Microsoft.DotNet.DesignTools.Editors.CollectionEditor;
using Microsoft.DotNet.DesignTools.Editors;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using WinFormsSurface.Core.TypeRouting;
using WinFormsSurface.Requests;
using WinFormsSurface.Services;

namespace WinFormsSurface
{
    /// <summary>The designer server: a design surface whose components get the designers the routing names.</summary>
    public sealed class DesignToolsServer : INotificationService
    {
        private readonly Surface _surface = new Surface();
        private readonly Assembly[] _assemblies;

        /// <param name="assemblies">The server design assemblies, whose exports the server composes.</param>
        public DesignToolsServer(params Assembly[] assemblies)
        {
            _assemblies = assemblies;
            _surface.BeginLoad(typeof(UserControl));
            _surface.Services.AddService(typeof(INotificationService), this);
        }

        /// <summary>The client the notifications go to.</summary>
        public DesignToolsClient Client { get; internal set; }

        public IDesignerHost Host { get { return (IDesignerHost)_surface.GetService(typeof(IDesignerHost)); } }

        /// <summary>The exported type that stands for a designer, editor or converter name, or null.</summary>
        public Type Route(string kind, string name)
        {
            return Exports<TypeRoutingDefinitionProvider, ExportTypeRoutingDefinitionProviderAttribute>()
                .SelectMany(p => p.Item2.GetDefinitions())
                .Where(d => d.Kind == kind && d.Name == name).Select(d => d.Type).FirstOrDefault();
        }

        /// <summary>Creates a component on the surface; its designer is the one its Designer attribute names, routed.</summary>
        public IComponent CreateComponent(Type type)
        {
            var attribute = (DesignerAttribute)TypeDescriptor.GetAttributes(type)[typeof(DesignerAttribute)];
            var routed = attribute == null ? null : Route("Designer", attribute.DesignerTypeName.Split(',')[0].Trim());
            if (routed != null)
                TypeDescriptor.AddAttributes(type, new DesignerAttribute(routed));
            return Host.CreateComponent(type);
        }

        public IDesigner GetDesigner(IComponent component) { return Host.GetDesigner(component); }

        /// <summary>The collection editor exported under <paramref name="name"/>.</summary>
        public CollectionEditor CreateCollectionEditor(string name, Type collectionType)
        {
            var factory = Exports<CollectionEditor.CollectionEditorFactory, ExportCollectionEditorFactoryAttribute>()
                .First(f => f.Item1.Name == name).Item2;
            return factory.CreateCollectionEditor(_surface, collectionType);
        }

        /// <summary>Runs the request handler exported under the endpoint's name.</summary>
        public Response HandleRequest(string name, Request request)
        {
            var handler = Exports<RequestHandler, ExportRequestHandlerAttribute>().FirstOrDefault(h => h.Item1.Name == name);
            if (handler == null)
                throw new InvalidOperationException("No request handler is exported for '" + name + "'.");
            return handler.Item2.Handle(request);
        }

        void INotificationService.SendObjectNotification(string name, object target, NotificationData data)
        {
            if (Client == null)
                throw new InvalidOperationException("No client is connected to the designer server.");
            Client.Notify(name, target, data);
        }

        private sealed class Surface : DesignSurface
        {
            public IServiceContainer Services { get { return ServiceContainer; } }
        }

        private IEnumerable<Tuple<TExport, T>> Exports<T, TExport>() where TExport : Attribute
        {
            return _assemblies.SelectMany(a => a.GetTypes())
                .Where(t => !t.IsAbstract && typeof(T).IsAssignableFrom(t) && t.IsDefined(typeof(TExport), false))
                .Select(t => Tuple.Create((TExport)t.GetCustomAttribute(typeof(TExport)), (T)Activator.CreateInstance(t, true)));
        }
    }
}

namespace WinFormsSurface.Services
{
    /// <summary>Sends a notification about a design-time object to the client.</summary>
    public interface INotificationService
    {
        void SendObjectNotification(string name, object target, NotificationData data);
    }

    public static class ServiceProviderExtensions
    {
        /// <summary>The service of type <typeparamref name="T"/>; throws when the provider has none.</summary>
        public static T GetRequiredService<T>(this IServiceProvider provider)
        {
            var service = provider.GetService(typeof(T));
            if (service == null)
                throw new InvalidOperationException("The service " + typeof(T).FullName + " is not available.");
            return (T)service;
        }
    }
}

namespace WinFormsSurface.Designers
{
    public class ControlDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        /// <summary>Whether the designer's control takes mouse input on the surface.</summary>
        protected virtual bool IsInteractive { get { return true; } }
    }

    public static class ServiceProviderExtensions
    {
        public static T GetService<T>(this IServiceProvider provider) where T : class { return provider.GetService(typeof(T)) as T; }
    }
}

namespace WinFormsSurface.Forms
{
    // The server's forms stand in System.Windows.Forms.
    internal static class Forms { }
}

namespace WinFormsSurface.EditorFactories
{
    // The server's editor factories stand in Microsoft.DotNet.DesignTools.Editors.
    internal static class EditorFactories { }
}

namespace WinFormsSurface.Requests
{
    /// <summary>Answers the client's requests of one endpoint.</summary>
    public abstract class RequestHandler
    {
        internal abstract Response Handle(Request request);

        /// <summary>The designer of a component on the server's surface.</summary>
        protected IDesigner GetDesigner(IComponent component)
        {
            var host = component?.Site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
            return host?.GetDesigner(component);
        }
    }

    public abstract class RequestHandler<TRequest, TResponse> : RequestHandler where TRequest : Request where TResponse : Response
    {
        public abstract TResponse HandleRequest(TRequest request);

        internal override Response Handle(Request request) { return HandleRequest((TRequest)request); }
    }

    /// <summary>Marks a request handler by the endpoint name it answers.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportRequestHandlerAttribute : Attribute
    {
        public ExportRequestHandlerAttribute(string name) { Name = name; }

        public string Name { get; private set; }
    }
}

namespace WinFormsSurface.Core.TypeRouting
{
    /// <summary>A designer, editor or converter name and the type that stands for it in this process.</summary>
    public sealed class TypeRoutingDefinition
    {
        public TypeRoutingDefinition(string kind, string name, Type type) { Kind = kind; Name = name; Type = type; }

        public string Kind { get; private set; }
        public string Name { get; private set; }
        public Type Type { get; private set; }
    }

    public abstract class TypeRoutingDefinitionProvider
    {
        public abstract IEnumerable<TypeRoutingDefinition> GetDefinitions();

        protected static TypeRoutingDefinition RerouteDesigner<T>(string name) { return new TypeRoutingDefinition("Designer", name, typeof(T)); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportTypeRoutingDefinitionProviderAttribute : Attribute { }
}

namespace Microsoft.DotNet.DesignTools.TypeRouting.Routers
{
    // The routers stand in DesignToolsServer.Route and DesignToolsClient.Route.
    internal static class Routers { }
}
