using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using EnvDTE;

using C1.Web.Mvc.Services;
using C1.Scaffolder.Scaffolders;
using C1.Scaffolder.Extensions;

namespace C1.Scaffolder.VS
{
  /// <summary>
  /// Provides method to insert/remove C1 scaffolding code in the corresponding markup/ script file
  /// </summary>
  internal class ViewEditor
  {
    /// <summary>
    /// Insert the scaffolding markup/ script at the correct position in the corresponding sourcefile
    /// </summary>
    /// <param name="serviceProvider">An instance of ServiceProvider</param>
    /// <param name="content">The markup/ script to insert</param>
    public static void AddContent(IServiceProvider serviceProvider, string content)
    {
      // The descriptor says whether the scaffolded content goes at the top (insert) or the bottom
      // of the view; an updated control goes where its old markup was removed.
      var scaffolderDescriptor = serviceProvider.GetService(typeof(IScaffolderDescriptor)) as ScaffolderDescriptor;
      var position = scaffolderDescriptor.IsUpdate ? EditorPosition.Caret : scaffolderDescriptor.IsInsert ? EditorPosition.StartOfDocument : EditorPosition.EndOfDocument;
      var projectItem = scaffolderDescriptor.View.ProjectItem.Source;
      AddContent(projectItem, content, position);
    }

    /// <summary>
    /// Insert the scaffolding markup/ script at the specified position
    /// </summary>
    /// <param name="projectItem">ProjectItem</param>
    /// <param name="content">The markup/ script</param>
    /// <param name="position">Position of the markup/ script in the document</param>
    private static void AddContent(ProjectItem projectItem, string content, EditorPosition position)
    {
      if (string.IsNullOrEmpty(content)) return;
      // Opening and activating the item first makes its Document and Selection available before
      // they are read.
      projectItem.SafeOpen(); // prevent potential error InvalidCastException: Unable to cast COM object of type 'Desi...
      var selection = projectItem.Document.Selection as TextSelection;
      if (selection == null) return;
      switch (position)
      {
        case EditorPosition.StartOfDocument:
          selection.StartOfDocument();
          // Inserting at the top, the newline is added after the content so the existing first
          // line stays on its own line.
          content += Environment.NewLine;
          break;
        case EditorPosition.EndOfDocument:
          selection.EndOfDocument();
          // Appending at the end, the newline goes before the content so it starts on a fresh
          // line.
          content = Environment.NewLine + content;
          break;
      }
      selection.ActivePoint.CreateEditPoint().InsertAndFormat(projectItem, content);
    }

    /// <summary>
    /// Removes the scaffolding markup/ script in the editor
    /// </summary>
    /// <param name="serviceProvider">An instance of ServiceProvider</param>
    /// <param name="startAbsolutePos">Absolute position of the start of the scaffolding code</param>
    /// <param name="endAbsolutePos">Absolute position of end of scaffolding code</param>
    public static void RemoveContent(IServiceProvider serviceProvider, int startAbsolutePos, int endAbsolutePos)
    {
      var scaffolderDescriptor = serviceProvider.GetService(typeof(IScaffolderDescriptor)) as ScaffolderDescriptor;
      var position = scaffolderDescriptor.IsInsert ? EditorPosition.StartOfDocument : EditorPosition.EndOfDocument;
      var projectItem = scaffolderDescriptor.View.ProjectItem.Source;
      projectItem.SafeOpen(); // prevent potential error InvalidCastException: Unable to cast COM object of type 'Desi...
      var selection = projectItem.Document.Selection as TextSelection;
      if (selection == null) return;
      selection.MoveToAbsoluteOffset(startAbsolutePos);
      var edit = selection.ActivePoint.CreateEditPoint();
      // Both offsets are inclusive, so the length is end minus start plus one; for example 10 to
      // 14 deletes 5 characters.
      edit.Delete(endAbsolutePos - startAbsolutePos + 1);
    }

    /// <summary>
    /// Inserts Import/using statements if necessary
    /// Works for Web.Config(MVC5) and _ViewImports/Layout(ASP.NET Core) files.
    /// </summary>
    /// <param name="serviceProvider"></param>
    /// <param name="imports"></param>
    public static void AddImports(IServiceProvider serviceProvider, IEnumerable<string> imports)
    {
      var scaffolderDescriptor = serviceProvider.GetService(typeof(IScaffolderDescriptor)) as ScaffolderDescriptor;
      var descriptor = scaffolderDescriptor.View;
      var projectItem = descriptor.ProjectItem.Source;
      var project = descriptor.ProjectItem.Project;

      if (project.IsAspNetCore)
      {
        ViewImportsEditor.AddImports(serviceProvider, imports);
      }
      else // For MVC5
      {
        // Without an area this is Views/Web.config; for area "Admin" it becomes
        // Areas/Admin/Views/Web.Config.
        string webConfigRelativePath = string.IsNullOrEmpty(descriptor.AreaName) ? Path.Combine("Views", "Web.config") : Path.Combine("Areas", descriptor.AreaName, "Views", "Web.Config");
        // Check if a Web.config exists and add imports in Web.config
        var item = project.Source.ProjectItems.GetProjectItem(webConfigRelativePath);
        if (item != null)
        {
          WebConfigEditor.AddImports(item, imports);
        }
        else //Inlcude files
        {
          projectItem.SafeOpen(); // prevent potential error InvalidCastException: Unable to cast COM object of type 'Desi...
          // With no Web.config the imports are written straight into the view, using the Razor
          // keyword for the project language.
          var prefix = project.IsCs ? "@using " : "@Imports ";
          // Only lines that begin with the prefix count as imports, and the prefix is stripped, so
          // "@using System.Linq" yields "System.Linq".
          var fileImports = SelectImports(descriptor.ProjectItem.FullName, line => line.StartsWith(prefix, StringComparison.OrdinalIgnoreCase), line => line.Substring(prefix.Length).Trim());
          AddImportsContent(descriptor.ProjectItem.Source, fileImports, imports, s => prefix + s);
        }
      }
    }

    /// <summary>
    /// Inserts Helper statements if necessary in _ViewImports file for ASP.NET Core.
    /// Does nothing for MVC5. 
    /// </summary>
    /// <param name="serviceProvider"></param>
    /// <param name="tags"></param>
    public static void AddImportTags(IServiceProvider serviceProvider, IEnumerable<string> tags)
    {
      var project = serviceProvider.GetService(typeof(IMvcProject)) as MvcProject;
      if (!project.IsAspNetCore) return;

      ViewImportsEditor.AddImportTags(serviceProvider, tags);
    }

    /// <summary>
    /// Inserts web resources if necessary.
    /// Works for Web.Config(MVC5) and _ViewImports/Layout(ASP.NET Core) files.
    /// </summary>
    /// <param name="serviceProvider"></param>
    /// <param name="scripts"></param>
    public static void AddWebResources(IServiceProvider serviceProvider, IEnumerable<string> scripts)
    {
      var project = serviceProvider.GetService(typeof(IMvcProject)) as MvcProject;
      if (project.IsAspNetCore)
      {
        ViewImportsEditor.AddWebResources(serviceProvider, scripts);
      }
      else
      {
        ViewImportsEditor.AddWebResourcesForMvc(serviceProvider, scripts);
      }
    }

    private static void AddImportsContent(ProjectItem projectItem, IEnumerable<string> fileImports, IEnumerable<string> imports, Func<string, string> selector)
    {
      // The list is copied so that removing namespaces already in the file leaves the caller's
      // sequence unchanged.
      var importsToAdd = imports.ToList();
      foreach (var import in fileImports)
      {
        // List.Remove drops only the first match and matches case-sensitively, so the file text
        // must equal the requested namespace exactly.
        importsToAdd.Remove(import);
      }
      // If nothing is left, this string is empty and AddContent returns without touching the file.
      var content = string.Join(Environment.NewLine, importsToAdd.Select(selector));
      AddContent(projectItem, content, EditorPosition.StartOfDocument);
    }


    private static IEnumerable<string> SelectImports(string filePath, Func<string, bool> predicate, Func<string, string> selector)
    {
      return File.ReadAllLines(filePath).Select(line => line.Trim()).Where(predicate).Select(selector);
    }
  }
}
