/*
 * Builds dotted resource-name prefixes for the TransposedGrid client files and lazily gathers this
 * assembly's types marked with AssemblyScriptsAttribute. ScriptsBuilder.TransposedGrid adds that
 * gathered list to a builder's owner types, and the resource definitions append file names to
 * these prefixes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web.Mvc;
using C1.Web.Mvc.WebResources;

namespace C1.Web.Mvc.TransposedGrid.WebResources
{
    /// <summary>
    /// Class which collects TransposedGrid resources in the specific sequence.
    /// </summary>
    internal static class TransposedGridWebResourcesHelper
    {
        private const string FOLDER_SEPARATOR = ".";

        public const string BASE_ROOT = "C1.Web.Mvc.TransposedGrid";
        public const string ROOT = TransposedGridWebResourcesHelper.BASE_ROOT + FOLDER_SEPARATOR + "ClientRelease" + FOLDER_SEPARATOR;
        public const string Shared = TransposedGridWebResourcesHelper.ROOT + "Shared" + FOLDER_SEPARATOR;
        public const string Mvc = TransposedGridWebResourcesHelper.ROOT + "Mvc" + FOLDER_SEPARATOR;
        public const string Wijmo = TransposedGridWebResourcesHelper.ROOT + "Wijmo" + FOLDER_SEPARATOR;
        /// <summary>
        /// Each prefix nests in the one before and ends with the separator, so a file name can
        /// follow directly; WijmoJs is C1.Web.Mvc.TransposedGrid.ClientRelease.Wijmo.controls.
        /// </summary>
        public const string WijmoJs = TransposedGridWebResourcesHelper.Wijmo + "controls" + FOLDER_SEPARATOR;

        /// <summary>
        /// <see cref="Lazy{T}"/> object which return all the types with valid <see cref="AssemblyScriptsAttribute"/>.
        /// </summary>
        public static readonly Lazy<IEnumerable<Type>> AllScriptOwnerTypes = new Lazy<IEnumerable<Type>>(() =>
            WebResourcesHelper.GetAssemblyResTypes<AssemblyScriptsAttribute>(typeof(TransposedGridWebResourcesHelper).Assembly));
    }
}
