using System;
using System.ComponentModel.Design;
using C1.Web.Mvc.Services;

namespace C1.Web.Mvc
{
    /// <summary>
    /// The services shared by the scaffolder's parts during a run: the host's DTE, the project, the snippets.
    /// </summary>
    internal static class ServiceManager
    {
        static IServiceProvider _instance = new ServiceBag(null, null);

        public static IServiceProvider Instance
        {
            get { return _instance; }
        }

        public static void UpdateInstance(IServiceProvider serviceProvider)
        {
            _instance = serviceProvider;
        }
    }
}
