using System;
using System.ComponentModel.Design;

namespace C1.Web.Mvc.Services
{
    /// <summary>
    /// The services of one scaffolding run, falling back on the host's provider for the rest.
    /// </summary>
    internal class ServiceBag : ServiceContainer
    {
        /// <summary>
        /// The owner (the host's code generation context, when there is one) is kept as a service under its own type.
        /// </summary>
        public ServiceBag(IServiceProvider parentProvider, object owner)
            : base(parentProvider)
        {
            if (owner != null)
            {
                AddService(owner.GetType(), owner);
            }
        }

        /// <summary>
        /// A service added again replaces the one the bag held.
        /// </summary>
        public override void AddService(Type serviceType, object serviceInstance, bool promote)
        {
            RemoveService(serviceType);
            base.AddService(serviceType, serviceInstance, promote);
        }
    }
}
