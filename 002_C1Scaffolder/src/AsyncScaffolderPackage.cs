using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Shell;

namespace C1.Scaffolder
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    ///
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the AsyncPackage class that provides the implementation of the
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell. These attributes tell the pkgdef creation
    /// utility what data to put into .pkgdef file.
    /// </summary>
    // This attribute tells the registration utility (regpkg.exe) that this class needs
    // to be registered as managed package.
    // Package registration allows the package that is registered with Visual Studio package
    // management services, becoming visible in the Help About dialog as an installed product
    //
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    // This attribute is used to register the information needed to show the package in the Help/About dialog of Visual Studio
    [InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]
    // This defines the menu resource within the VSIX to be loaded when requested by Visual Studio.  This resource can
    // be verified with MenuResources.cmd.  If this is missing or incorrect, the ctmenu.pkgdef file will show the
    // command table without the associated commands.
    [ProvideMenuResource("Menus.ctmenu", 1)]

    [ProvideService(typeof(AsyncScaffolderPackage), IsAsyncQueryable = true)]

    [Guid(AsyncScaffolderPackage.PackageGuidString)]
    [ProvideAutoLoad(Microsoft.VisualStudio.VSConstants.UICONTEXT.SolutionExists_string, PackageAutoLoadFlags.BackgroundLoad)]
    public sealed class AsyncScaffolderPackage : AsyncPackage
    {
        public AsyncScaffolderPackage()
        {
            // inside this method you can place any initialization code that does not require
            // any Visual Studio service because at this point the package object is created but
            // not sited yet inside Visual Studio environment. The place to do all the other
            // initialization is the InitializeAsync method.
        }

        #region Package Members

        /// <summary>
        /// Must stay identical to the Guid attribute and to the package GUID in the command table;
        /// the attribute reads this constant so the two cannot drift apart.
        /// </summary>
        public const string PackageGuidString = "cddb2b72-8459-41a9-a614-9f5221e9972a";

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        protected async override Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            // Later steps add menu commands, and IMenuCommandService is used from the UI thread,
            // so the switch must come first. Package loading is in the background because of
            // AllowsBackgroundLoading and the SolutionExists auto-load, so this method does not
            // start on the main thread.
            await base.JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);
            // Commands are registered one after another; if insert registration throws, the update
            // command is never registered.
            await AsyncInsertCommand.InitinalizeAsync(this);
            await AsyncUpdateCommand.InitinalizeAsync(this);
        }
        #endregion
    }
}
