using C1.Scaffolder.Localization;
using EnvDTE;
using Microsoft.AspNet.Scaffolding;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.VisualStudio.Shell;
using C1.Scaffolder.VS;

namespace C1.Scaffolder
{
    /// <summary>
    /// Helper class Category names and Code generator information.
    /// </summary>
    public static class FactoryHelper
    {
        #region Categories
        /// <summary>
        /// Computed once and then cached. The extra "RazorPage" category is added only for Visual
        /// Studio 15.0 or later.
        /// </summary>
        private static string[] CategoryNames
        {
            get
            {
                if (_categoryNames != null)
                    return _categoryNames;

                // check Visual Studio version. If 15 or above then return category name.
                DTE dte = Package.GetGlobalService(typeof(DTE)) as DTE;
                // DTE.Version is expected to be a parsable string such as "15.0"; a null DTE or an
                // unparsable value throws here.
                if (new Version(dte.Version) >= new Version("15.0"))
                {
                    _categoryNames = new string[] { Categories.Common, 
                                                  Categories.MvcController, 
                                                  Categories.MvcView, 
                                                  Categories.Other, 
                                                  Categories.Common + "/RazorPage" };
                }
                else
                {
                    _categoryNames = new string[] { Categories.Common,
                                                  Categories.MvcController,
                                                  Categories.MvcView,
                                                  Categories.Other };
                }
                return _categoryNames;
            }
        }
        static string[] _categoryNames = null;
        #endregion

        #region validation
        /// <summary>
        /// Determines whether the project is supported or not.
        /// </summary>
        /// <param name="codeGenerationContext">Code generation context.</param>
        /// <returns>Returns whether the project supports the code generator or not.</returns>
        public static bool IsSupported(CodeGenerationContext codeGenerationContext)
        {
            string language = codeGenerationContext.ActiveProject.CodeModel.Language;
            // Only projects whose code model language matches one of these two GUIDs get the
            // scaffolder.
            return language == "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}" || language == "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}";
        }
        #endregion

        /// <summary>
        /// Converts an object of type <see cref="System.Drawing.Icon"/> to an ImageSource.
        /// </summary>
        /// <param name="icon">The <see cref="System.Drawing.Icon"/> object to convert.</param>
        public static ImageSource ToImageSource(System.Drawing.Icon icon)
        {
            // The bitmap is made from the icon's handle and sized from the icon itself, since
            // empty options are used.
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        #region Code Generation Information
        /// <summary>
        /// Gets the <see cref="CodeGeneratorInformation"/> for this generator.
        /// </summary>
        public static CodeGeneratorInformation Info = new CodeGeneratorInformation(
            Resources.InformationName,
            Resources.InformationDescription,
            Resources.InformationAuthor,
            new Version("4.5.20203.296"),
            "C1Scaffolder",
            ToImageSource(Resources.TemplateIcon),
            new string[] { "Controller", "View", "Area" },
            CategoryNames
        );
        #endregion
    }
}
