using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using EnvDTE;
using VSLangProj;

using Microsoft.AspNet.Scaffolding;

namespace C1.Scaffolder.Extensions
{
  /// <summary>
  /// Provides extension methods to ease access to Project properties
  /// </summary>
  public static class ProjectExtensions
  {
    /// <summary>
    /// Gets the default namespace of the specified project.
    /// </summary>
    /// <param name="project">The Project.</param>
    public static string GetDefaultNamespace(this Project project)
    {
      if (project == null)
      {
        throw new ArgumentNullException("project");
      }
      // Some project types report the namespace through RootNamespace instead of DefaultNamespace.
      var ns = project.GetPropertyValue<string>("DefaultNamespace");
      if (!string.IsNullOrEmpty(ns))
      {
        return ns;
      }
      return project.GetPropertyValue<string>("RootNamespace");
    }

    /// <summary>
    /// Gets the value of a property.
    /// </summary>
    /// <typeparam name="TValue">he type of the property value.</typeparam>
    /// <param name="project">The Project.</param>
    /// <param name="propertyName">The property name.</param>
    public static TValue GetPropertyValue<TValue>(this Project project, string propertyName)
    {
      if (project == null)
      {
        throw new ArgumentNullException("project");
      }
      try
      {
        Property property = project.Properties.Item(propertyName);
        if (property != null)
        {
          // The cast throws InvalidCastException when the value is not a TValue; only
          // ArgumentException, raised for a missing property, is caught.
          return (TValue)property.Value;
        }
      }
      catch (ArgumentException)
      {
        // ignored
      }
      return default(TValue);
    }

    /// <summary>
    /// Determines whether the project for ASP.NET Core Model-View-Controller (MVC)
    /// </summary>
    public static bool IsAspNetCore(this Project project)
    {
      // Older ASP.NET Core projects use .xproj; for .csproj projects the reference names are
      // checked instead.
      if (project.FullName.ToLower().EndsWith(".xproj"))
        return true;
      var vsProject = project.Object as VSProject;
      if (vsProject != null)
      {
        // References will be Microsoft.AspNetCore.{name} in .csproj
        // But will do startswith search since name/version can change
        return vsProject.References.Cast<Reference>().Any(reference => reference.Name.ToLower().StartsWith("microsoft.aspnetcore."));
      }
      return false;
    }

    /// <summary>
    /// Returns Entity Framework Core Version
    /// </summary>
    /// <param name="project"></param>
    /// <returns></returns>
    public static Version EntityFrameworkCoreVersion(this Project project)
    {
      var vsProject = project.Object as VSProject;
      if (vsProject == null) return null;

      var reference = vsProject.References.Cast<Reference>().Where(r => r.Name.ToLower().StartsWith("microsoft.entityframeworkcore")).FirstOrDefault();
      if (reference != null)
      {
        // new Version throws if the reference's version string cannot be parsed.
        return new Version(reference.Version);
      }
      return null;
    }

    /// <summary>
    /// Determines whether the project is a C# project
    /// </summary>
    /// <param name="project"></param>
    public static bool IsCs(this Project project)
    {
      //("{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}") is the CodeModel.Language value for a C# project, and ("{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}") for VB, according 
      //to Microsoft.VisualStudio.Shell.Interop.Constants at http://msdn.microsoft.com/en-us/library/microsoft.visualstudio.shell.interop.constants_members.aspx.
      return project.CodeModel.Language == "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}";
    }

    /// <summary>
    /// Returns the all the code types (i.e classes) in the specified project. This method is exact behaviour as the method ICodeTypeService.GetAllCodeTypes(project)
    /// </summary>
    /// <param name="project"></param>
    /// <param name="serviceProvider"></param>
    /// <returns></returns>
    public static IEnumerable<CodeType> GetAllCodeTypes(this Project project, IServiceProvider serviceProvider)
    {
      var v = project.DTE.Version;
      // Under a DTE version starting with "15.0", the file-based scan is tried first instead of
      // the service.
      var useServiceProvider = !v.StartsWith("15.0");
      if (serviceProvider != null && useServiceProvider)
      {
        var codeTypeService = (ICodeTypeService)serviceProvider.GetService(typeof(ICodeTypeService));
        return codeTypeService.GetAllCodeTypes(project);
      }
      try
      {
        // ToArray runs the lazy iterator here, so any failure lands in this try block rather than
        // at the caller.
        return GetAllCodeTypesByFiles(project).ToArray(); // alternative implementation which does not depend on ICodeTypeService
      }
      catch
      {
        // fallback when this fails
      }
      // This fallback needs a serviceProvider; when it is null, this line throws.
      var codeTypeService1 = (ICodeTypeService)serviceProvider.GetService(typeof(ICodeTypeService));
      return codeTypeService1.GetAllCodeTypes(project);
    }

    private static IEnumerable<CodeType> GetAllCodeTypesByFiles(Project project)
    {
      var allProjectItems = GetProjectItems(project.ProjectItems).Where(IsCodeItem).ToArray();
      foreach (var item in allProjectItems)
      {
        FileCodeModel codeModel;
        try
        {
          codeModel = item.FileCodeModel;
        }
        catch (Exception)
        {
          // Items whose code model cannot be read are skipped instead of stopping the scan.
          continue; // exception: When attempting to activate a document in an open external project, the project must be loaded but the project is "tracked" (appears as loading in Solution Explorer).
        }
        if (codeModel == null) continue;
        foreach (CodeElement codeElement in codeModel.CodeElements)
        {
          if (codeElement.IsCodeType)
          {
            var codeType = codeElement as CodeType;
            if (codeType == null) continue;
            yield return codeType;
            continue;
          }
          // Only top-level types and types directly inside a top-level namespace are returned;
          // nested namespaces are not walked.
          if (codeElement.Kind != vsCMElement.vsCMElementNamespace) continue;
          var codeNamespace = codeElement as CodeNamespace;
          if (codeNamespace == null) continue;
          foreach (CodeElement member in codeNamespace.Members)
          {
            if (!member.IsCodeType) continue;
            var codeType = member as CodeType;
            if (codeType == null) continue;
            yield return codeType;
          }
        }
      }
    }

    private static IEnumerable<ProjectItem> GetProjectItems(ProjectItems projectItems)
    {
      foreach (ProjectItem item in projectItems)
      {
        yield return item;
        // Items that wrap a subproject are descended through the subproject, so its files are
        // listed too.
        if (item.SubProject != null)
        {
          foreach (var sub in GetProjectItems(item.SubProject.ProjectItems))
          {
            yield return sub;
          }
        }
        else
        {
          foreach (var sub in GetProjectItems(item.ProjectItems))
          {
            yield return sub;
          }
        }
      }
    }

    private static bool IsCodeItem(ProjectItem item)
    {
      if (item == null) return false;
      return item.Name.EndsWith(".cs", StringComparison.InvariantCultureIgnoreCase)
             || item.Name.EndsWith(".vb", StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Activates any open window with the content from this projectitem.
    /// If there is no open window with the content of this projectitem then a new window is opened using the default view for the document.
    /// </summary>
    public static void SafeOpen(this ProjectItem item)
    {
      // Activate a window of the file or open a new one
      try
      {
        // Failures are swallowed, so callers must handle a Document or Selection that may still be
        // unavailable.
        item.Open(Constants.vsViewKindPrimary).Activate();
      }
      catch
      {
      }
    }

    /// <summary>
    /// <para>Saving the file is required to make the following commands working</para>
    /// <para>- AddDocument</para>
    /// <para>- AppendText</para>
    /// <para>Avoid EXCEPTION: "Not implemented"</para>
    /// </summary>
    /// <param name="item"></param>
    /// <param name="ignoreReadOnly"></param>
    public static void SafeSave(this ProjectItem item, bool ignoreReadOnly = false)
    {
      // A document with no unsaved changes is not saved again.
      if (item.Saved) return; // document not dirty - should be saved already
      if (ignoreReadOnly && item.Document.ReadOnly) return; // do not save readonly document
      // Save
      try
      {
        item.Document.Save();
      }
      catch
      {
        // Entity Framework scaffolding sometimes throws an error like:
        // Value does not fall within the expected range.
      }
    }

    /// <summary>
    /// Gets the entire text in the specified project item.
    /// </summary>
    public static string GetAllText(this ProjectItem item)
    {
      SafeOpen(item);
      var td = item.Document.Object("TextDocument") as TextDocument;
      var startPoint = td.StartPoint.CreateEditPoint();
      var text = startPoint.GetText(td.EndPoint);
      return text;
    }

    /// <summary>
    /// Replaces the entire text in the specified project item.
    /// </summary>
    public static void ReplaceAllText(this ProjectItem item, string text)
    {
      SafeOpen(item);
      var td = item.Document.Object("TextDocument") as TextDocument;
      var startPoint = td.StartPoint.CreateEditPoint();
      // Passing -1 to ReplaceText uses every formatting option.
      startPoint.ReplaceText(td.EndPoint, text, -1);
      SafeSave(item);
    }

    /// <summary>
    /// Finds an item by its path relative to these items ("Views\Web.config"), ignoring case; null if missing.
    /// </summary>
    public static ProjectItem GetProjectItem(this ProjectItems projectItems, string relativePath)
    {
      ProjectItem found = null;
      foreach (var name in relativePath.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
      {
        if (projectItems == null) return null;
        found = projectItems.Cast<ProjectItem>().FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        if (found == null) return null;
        projectItems = found.ProjectItems;
      }
      return found;
    }

    /// <summary>
    /// Determines whether the code type is an MVC controller class.
    /// </summary>
    public static bool IsController(this CodeType codeType)
    {
      return codeType.Kind == vsCMElement.vsCMElementClass && codeType.Name.EndsWith("Controller", StringComparison.Ordinal)
             && (codeType.get_IsDerivedFrom("System.Web.Mvc.Controller") || codeType.get_IsDerivedFrom("Microsoft.AspNetCore.Mvc.Controller"));
    }

    /// <summary>
    /// Determines whether the code type is the model class of a Razor page.
    /// </summary>
    public static bool IsPageModel(this CodeType codeType)
    {
      return codeType.Kind == vsCMElement.vsCMElementClass && codeType.get_IsDerivedFrom("Microsoft.AspNetCore.Mvc.RazorPages.PageModel");
    }

    /// <summary>
    /// Inserts the text at the point and lets the editor format the inserted lines.
    /// </summary>
    public static void InsertAndFormat(this EditPoint point, ProjectItem item, string text)
    {
      var start = point.CreateEditPoint();
      point.Insert(text);
      start.SmartFormat(point);
    }
  }

  /// <summary>
  /// Defines a class to compare CodeType objects
  /// </summary>
  public class CodeTypeComparer : IEqualityComparer<CodeType>
  {
    /// <summary>
    /// Determines whether the specified CodeType are same(compares Namespace and Name)
    /// </summary>
    public bool Equals(CodeType x, CodeType y)
    {
      if (x == null)
        return y == null;
      if (y == null) return false;
      return (x.Name == y.Name) && (GetNamespace(x) == GetNamespace(y));
    }

    /// <summary>
    /// Returns a hash code for this CodeType
    /// </summary>
    public int GetHashCode(CodeType obj)
    {
      // Hashing on the name alone is consistent with Equals, because equal types always share a
      // name.
      return obj.Name.GetHashCode();
    }

    private string GetNamespace(CodeType codeType)
    {
      if (codeType != null && codeType.Namespace != null && !string.IsNullOrEmpty(codeType.Namespace.FullName))
      {
        return codeType.Namespace.FullName;
      }
      // A null namespace and an empty one compare the same.
      return string.Empty;
    }
  }
}
