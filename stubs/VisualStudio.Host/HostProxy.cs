// Stand-in for Visual Studio: an EnvDTE interface answered by a plain object that has members of the same names.
// Members the object lacks throw NotImplementedException, so a call the stand-in doesn't serve is seen at once.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VisualStudio.Host
{
    internal class HostProxy : RealProxy, IRemotingTypeInfo
    {
        readonly object _target;
        readonly Type[] _interfaces;

        HostProxy(Type type, object target, Type[] interfaces)
            : base(type)
        {
            _target = target;
            _interfaces = interfaces;
        }

        /// <summary>
        /// The object seen as the interface T (and as the other interfaces given, as a COM object is).
        /// </summary>
        public static T Wrap<T>(object target, params Type[] interfaces)
        {
            return (T)new HostProxy(typeof(T), target, interfaces).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = _target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == call.MethodName && m.GetParameters().Length == call.ArgCount);
            if (method == null)
            {
                return new ReturnMessage(new NotImplementedException(GetProxiedType().Name + "." + call.MethodName), call);
            }

            try
            {
                return new ReturnMessage(method.Invoke(_target, call.Args), null, 0, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsAssignableFrom(GetProxiedType()) || _interfaces.Any(fromType.IsAssignableFrom);
        }
    }
}
