// Stand-in for the out-of-process designer's client in Visual Studio (Microsoft.VisualStudio.WinForms.RemoteClient.*,
// Microsoft.VisualStudio.Windows.Forms.Design.Behavior), which is not served: each server object has a proxy with the
// exported aspects, notifications reach the handlers registered on the proxy, and requests go to the server's handlers,
// every message crossing a data pipe through the protocol assembly's exports.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Extensibility;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using Microsoft.VisualStudio.WinForms.RemoteClient.Designers;
using Microsoft.VisualStudio.WinForms.RemoteClient.Proxies;
using Microsoft.VisualStudio.WinForms.RemoteClient.TypeRouting;
using WinFormsSurface;

namespace Microsoft.DotNet.DesignTools.Client
{
    /// <summary>The designer's client: proxies of the server's objects and the messages between them.</summary>
    public sealed class DesignToolsClient
    {
        private readonly DesignToolsServer _server;
        private readonly ExportCatalog _protocol;
        private readonly Assembly[] _assemblies;
        private readonly Dictionary<object, ObjectProxy> _proxies = new Dictionary<object, ObjectProxy>();

        /// <param name="protocol">The assembly of the messages both sides exchange.</param>
        /// <param name="assemblies">The client design assemblies, whose exports the client composes.</param>
        public DesignToolsClient(DesignToolsServer server, Assembly protocol, params Assembly[] assemblies)
        {
            _server = server;
            _protocol = new ExportCatalog(protocol);
            _assemblies = assemblies;
            server.Client = this;
        }

        /// <summary>The proxy of a server object, with the aspects whose factories support it.</summary>
        public ObjectProxy GetProxy(object target)
        {
            ObjectProxy proxy;
            if (_proxies.TryGetValue(target, out proxy))
                return proxy;
            proxy = target is Control ? new ControlProxy(this, target) : new ObjectProxy(this, target);
            _proxies.Add(target, proxy);
            foreach (var factory in Exports<ProxyAspectFactory, ExportProxyAspectFactoryAttribute>())
            {
                var aspect = factory.TryCreate(proxy);
                if (aspect != null)
                    proxy.Aspects.Add(aspect);
            }
            return proxy;
        }

        /// <summary>The client type that stands for a designer, editor or converter name, or null.</summary>
        public Type Route(string kind, string name)
        {
            return Exports<TypeRoutingDefinitionProvider, ExportTypeRoutingDefinitionProviderAttribute>()
                .SelectMany(p => p.GetDefinitions())
                .Where(d => d.Kind == kind && d.Name == name).Select(d => d.Type).FirstOrDefault();
        }

        /// <summary>The client designer the routing gives for the designer name, initialized on the object's proxy.</summary>
        public IDesigner CreateDesigner(object target, string designerName)
        {
            var type = Route("Designer", designerName);
            if (type == null)
                return null;
            var designer = (IDesigner)Activator.CreateInstance(type, true);
            designer.Initialize(GetProxy(target));
            return designer;
        }

        /// <summary>Sends a request to the endpoint of its type and returns the server's response.</summary>
        public TResponse SendRequest<TResponse>(Request request) where TResponse : Response
        {
            var endpoint = _protocol.Endpoints.Values.FirstOrDefault(e => RequestType(e) == request.GetType());
            if (endpoint == null)
                throw new InvalidOperationException("No endpoint takes " + request.GetType().FullName + ".");
            var pipe = new DataPipe(o => o is ObjectProxy ? ((ObjectProxy)o).Target : o);
            request.WriteTo(pipe.CreateWriter());
            var response = _server.HandleRequest(endpoint.Name, endpoint.ReadRequest(pipe.CreateReader()));
            pipe = new DataPipe(o => o == null ? null : GetProxy(o));
            response.WriteTo(pipe.CreateWriter());
            return (TResponse)endpoint.ReadResponse(pipe.CreateReader());
        }

        internal void Notify(string name, object target, NotificationData data)
        {
            Notification notification;
            if (!_protocol.Notifications.TryGetValue(name, out notification))
                throw new InvalidOperationException("No notification is exported as '" + name + "'.");
            var pipe = new DataPipe();
            data.WriteTo(pipe.CreateWriter());
            GetProxy(target).Raise(name, notification.ReadData(pipe.CreateReader()));
        }

        private static Type RequestType(Endpoint endpoint)
        {
            for (var type = endpoint.GetType(); type != null; type = type.BaseType)
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Endpoint<,>))
                    return type.GetGenericArguments()[0];
            return null;
        }

        private IEnumerable<T> Exports<T, TExport>() where TExport : Attribute
        {
            return _assemblies.SelectMany(a => a.GetTypes())
                .Where(t => !t.IsAbstract && typeof(T).IsAssignableFrom(t) && t.IsDefined(typeof(TExport), false))
                .Select(t => (T)Activator.CreateInstance(t, true));
        }
    }
}

namespace Microsoft.VisualStudio.WinForms.RemoteClient.Proxies
{
    public sealed class TypeIdentity
    {
        internal TypeIdentity(Type type) { FullName = type.FullName; }

        public string FullName { get; private set; }
    }

    /// <summary>The client's stand-in for one object of the server.</summary>
    public class ObjectProxy : IComponent
    {
        private readonly Dictionary<string, List<Delegate>> _handlers = new Dictionary<string, List<Delegate>>();

        internal ObjectProxy(Microsoft.DotNet.DesignTools.Client.DesignToolsClient client, object target)
        {
            Client = client;
            Target = target;
            TypeIdentity = new TypeIdentity(target.GetType());
        }

        public Microsoft.DotNet.DesignTools.Client.DesignToolsClient Client { get; private set; }

        public TypeIdentity TypeIdentity { get; private set; }

        internal object Target { get; private set; }

        internal List<object> Aspects { get; } = new List<object>();

        public ISite Site { get; set; }

        public event EventHandler Disposed;

        public bool TryGetAspect<T>(out T aspect) where T : class
        {
            aspect = Aspects.OfType<T>().FirstOrDefault();
            return aspect != null;
        }

        public void AddHandler<TData>(string name, NotificationHandler<TData> handler) where TData : NotificationData
        {
            List<Delegate> list;
            if (!_handlers.TryGetValue(name, out list))
                _handlers.Add(name, list = new List<Delegate>());
            list.Add(handler);
        }

        public void RemoveHandler<TData>(string name, NotificationHandler<TData> handler) where TData : NotificationData
        {
            List<Delegate> list;
            if (_handlers.TryGetValue(name, out list))
                list.Remove(handler);
        }

        internal void Raise(string name, NotificationData data)
        {
            List<Delegate> list;
            if (_handlers.TryGetValue(name, out list))
                foreach (var handler in list.ToArray())
                    handler.DynamicInvoke(this, name, data);
        }

        public void Dispose()
        {
            var disposed = Disposed;
            if (disposed != null)
                disposed(this, EventArgs.Empty);
        }
    }

    public class ControlProxy : ObjectProxy
    {
        internal ControlProxy(Microsoft.DotNet.DesignTools.Client.DesignToolsClient client, object target) : base(client, target) { }
    }

    public abstract class ProxyAspectFactory
    {
        internal abstract object TryCreate(ObjectProxy proxy);
    }

    /// <summary>Client behaviour attached to a proxy.</summary>
    public abstract class ProxyAspect<TProxy> where TProxy : ObjectProxy
    {
        protected ProxyAspect(TProxy proxy) { Proxy = proxy; }

        public TProxy Proxy { get; private set; }

        public abstract class Factory<TAspect> : ProxyAspectFactory where TAspect : ProxyAspect<TProxy>
        {
            protected abstract TAspect CreateProxyAspect(TProxy proxy);

            protected abstract bool SupportsProxy(TProxy proxy);

            internal override object TryCreate(ObjectProxy proxy)
            {
                var typed = proxy as TProxy;
                return typed != null && SupportsProxy(typed) ? CreateProxyAspect(typed) : null;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportProxyAspectFactoryAttribute : Attribute { }
}

namespace Microsoft.VisualStudio.WinForms.RemoteClient.Designers
{
    /// <summary>A client designer of a proxy.</summary>
    public class ComponentProxyDesigner : ComponentDesigner
    {
        public ObjectProxy Proxy { get { return Component as ObjectProxy; } }
    }

    public class ControlProxyDesigner : ComponentProxyDesigner
    {
        public new ControlProxy Proxy { get { return Component as ControlProxy; } }
    }
}

namespace Microsoft.VisualStudio.WinForms.RemoteClient.TypeRouting
{
    /// <summary>A designer, editor or converter name and the client type that stands for it.</summary>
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

        protected static TypeRoutingDefinition RerouteEditor<T>(string name) { return new TypeRoutingDefinition("Editor", name, typeof(T)); }

        protected static TypeRoutingDefinition RerouteTypeConverter<T>(string name) { return new TypeRoutingDefinition("TypeConverter", name, typeof(T)); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportTypeRoutingDefinitionProviderAttribute : Attribute { }
}

namespace Microsoft.VisualStudio.Windows.Forms.Design.Behavior
{
    /// <summary>Answers the mouse over a glyph of the client's adorner layer.</summary>
    public abstract class Behavior
    {
        public virtual bool OnMouseDown(Glyph g, MouseButtons button, Point mouseLoc) { return false; }
    }

    public abstract class Glyph
    {
        protected Glyph(Behavior behavior) { Behavior = behavior; }

        public Behavior Behavior { get; private set; }

        public abstract Cursor GetHitTest(Point p);

        public abstract void Paint(PaintEventArgs pe);
    }
}
