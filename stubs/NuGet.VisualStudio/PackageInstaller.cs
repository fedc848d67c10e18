// Stand-in for NuGet.VisualStudio: the package installer services that Visual Studio's NuGet hands to extensions
// through IComponentModel. Only the members the scaffolder calls; the host implements them.
using System;
using EnvDTE;

namespace NuGet.VisualStudio
{
    public interface IVsPackageInstallerServices
    {
        bool IsPackageInstalled(Project project, string id);
    }

    public interface IVsPackageInstaller
    {
        void InstallPackage(string source, Project project, string packageId, Version version, bool ignoreDependencies);
    }
}
