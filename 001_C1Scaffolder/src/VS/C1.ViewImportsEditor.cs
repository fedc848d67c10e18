using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using EnvDTE;

using C1.Web.Mvc.Services;
using C1.Scaffolder.Scaffolders;
using C1.Scaffolder.Extensions;

namespace C1.Scaffolder.VS
{
  /// <summary>
  /// Provides method to insert/remove C1 scaffolding code in the corresponding markup/ script file
  /// </summary>
  internal class ViewImportsEditor
  {
    /// <summary>
    /// Insert Import statements in _ViewImports.cshtml/.vbhtml file for ASP.NET Core
    /// </summary>
    /// <param name="serviceProvider"></param>
    /// <param name="namespaces"></param>
    public static void AddImports(IServiceProvider serviceProvider, IEnumerable<string> namespaces)
    {
      var project = serviceProvider.GetService(typeof(IMvcProject)) as MvcProject;
      var prefix = project.IsCs ? "@using " : "@Imports ";

      var item = GetViewImportsItem(serviceProvider);
      var imports = namespaces.Select(n => prefix + n);
      FileEditor.EnsureLines(item, imports);
    }

    /// <summary>
    /// Inserts addTagHelper statements in _ViewImports.cshtml/.vbhtml file for ASP.NET Core
    /// </summary>
    /// <param name="serviceProvider"></param>
    /// <param name="tags"></param>
    public static void AddImportTags(IServiceProvider serviceProvider, IEnumerable<string> tags)
    {
      var item = GetViewImportsItem(serviceProvider);
      var imports = tags.Select(t => "@addTagHelper *, " + t);
      FileEditor.EnsureLines(item, imports);
    }

    /// <summary>
    /// Inserts web resources for ASP.NET MVC in Layout
    /// </summary>
    /// <param name="serviceProvider"></param>
    /// <param name="scripts"></param>
    public static void AddWebResourcesForMvc(IServiceProvider serviceProvider, IEnumerable<string> scripts)
    {
      var item = GetLayoutItem(serviceProvider);
      var lines = FileEditor.ReadLines(item.GetAllText()).ToList();
      // -2 means the head tag has not been searched for yet; InsertStyleResource may set it, and
      // -1 then means no head tag was found.
      int headTagIndexToUse = -2;
      int insertMarker = InsertStyleResource(lines, "@Html.C1().Styles()", ref headTagIndexToUse);

      var scriptsToAdd = new List<string>();
      string scriptPrefix = "@Html.C1().Scripts().";
      // Search for the first existing C1 script line; the style marker returned above is not used
      // past this point.
      insertMarker = lines.FindIndex(s => s.TrimStart().StartsWith(scriptPrefix));
      if (insertMarker > -1)
      {
        scriptsToAdd.AddRange(scripts.ToList());
        var scriptLine = lines[insertMarker];
        // Scripts found on earlier lines are removed, so later lines only need to be checked for
        // the ones still missing.
        var noOfScriptsToAdd = scriptsToAdd.Count;// need to track the no. of scripts remaining to check for and add
        while (scriptLine.TrimStart().StartsWith(scriptPrefix) && noOfScriptsToAdd > 0)
        {
          // The loop runs backwards so that RemoveAt does not shift the indexes still to be
          // visited.
          for (int i = noOfScriptsToAdd - 1; i > -1; i--)
          {
            if (scriptLine.Contains(scriptsToAdd[i]))
              scriptsToAdd.RemoveAt(i);
          }
          noOfScriptsToAdd = scriptsToAdd.Count;
          insertMarker++;
          // The scan stops at the first line that is not a script line, or at the end of the file.
          scriptLine = insertMarker < lines.Count ? lines[insertMarker] : string.Empty;
        }
        if (noOfScriptsToAdd > 0)
          lines.InsertRange(insertMarker, scriptsToAdd.Select(s => scriptPrefix + s));
      }
      else
      {
        scriptsToAdd.AddRange(scripts.Select(s => scriptPrefix + s));

        // Find head tag after which we add script line if class is changed
        if (headTagIndexToUse == -2)
          headTagIndexToUse = lines.FindLastIndex(s => s.TrimStart().StartsWith("</head>"));
        insertMarker = headTagIndexToUse;
        // With no script block and no closing head tag, nothing is inserted.
        if (insertMarker != -1) lines.InsertRange(insertMarker, scriptsToAdd);
      }
      item.ReplaceAllText(string.Join(Environment.NewLine, lines));
    }

    private static int InsertStyleResource(List<string> fileLines, string styleResourceBlock, ref int headTagIndex)
    {
      // The last three characters are cut from the marker before matching, so
      // "@Html.C1().Styles()" also matches calls that pass arguments.
      int insertMarker = fileLines.FindLastIndex(s => s.TrimStart().StartsWith(styleResourceBlock.Substring(0, styleResourceBlock.Length - 3)));
      if (insertMarker == -1)
      {
        insertMarker = fileLines.FindIndex(s => s.TrimEnd().EndsWith("</title>"));
        // The style line goes on the line after the title, when there is one.
        if (insertMarker > -1)
          insertMarker++;
        else
        {
          // Find head tag after which we add style line if class is changed
          headTagIndex = fileLines.FindLastIndex(s => s.TrimStart().StartsWith("</head>"));
          // headTagIndex is shifted by one because the style line is inserted above the head tag;
          // the caller can then insert the scripts right after it.
          if (headTagIndex > 0) insertMarker = headTagIndex++;
        }
        if (insertMarker!=-1)
          fileLines.Insert(insertMarker, styleResourceBlock);
      }
      return insertMarker;
    }

    /// <summary>
    /// Inserts style/ script html for Web Grid/ Score Card/ Chart if required in _Layout.cshtml/.vbhtml
    /// </summary>
    /// <param name="serviceProvider"></param>
    /// <param name="scripts"></param>
    public static void AddWebResources(IServiceProvider serviceProvider, IEnumerable<string> scripts)
    {
      var item = GetLayoutItem(serviceProvider);
      var lines = FileEditor.ReadLines(item.GetAllText()).ToList();
      int headTagIndexToUse = -2;
      int insertMarker = InsertStyleResource(lines, "<c1-styles />", ref headTagIndexToUse);

      var scriptsToAdd = new List<string>();
      // Core layouts keep scripts as child lines inside a c1-scripts element; a missing one is
      // added just before the closing tag.
      insertMarker = lines.FindIndex(s => s.TrimStart().StartsWith("</c1-scripts>"));
      if (insertMarker > -1)
      {
        scriptsToAdd.AddRange(scripts);
        int i = insertMarker - 1;
        // Walk upward from the closing tag to the opening tag, removing each script that is
        // already present.
        while (i > 0)
        {
          scriptsToAdd.Remove(lines[i].Trim());
          if (lines[i--].TrimStart().StartsWith("<c1-scripts")) break;
        }

        if (scriptsToAdd.Count > 0)
          lines.InsertRange(insertMarker, scriptsToAdd);
      }
      else
      {
        // With no element present, a whole c1-scripts block is built around the requested scripts.
        scriptsToAdd.Add("<c1-scripts>");
        scriptsToAdd.AddRange(scripts);
        scriptsToAdd.Add("</c1-scripts>");

        // Find head tag after which we add script line if class is changed
        if (headTagIndexToUse == -2)
          headTagIndexToUse = lines.FindLastIndex(s => s.TrimStart().StartsWith("</head>"));
        insertMarker = headTagIndexToUse;
        if (insertMarker!=-1)  lines.InsertRange(insertMarker, scriptsToAdd);
      }
      item.ReplaceAllText(string.Join(Environment.NewLine, lines));
    }

    private static ProjectItem GetViewImportsItem(IServiceProvider serviceProvider)
    {
      MvcProject project;
      string relativePath = GetFilePath(serviceProvider, "_ViewImports", out project);
      // The same ensure helper is used for layouts too; it is given the project and the path
      // relative to the project.
      return FileEditor.EnsureViewImportsFile(project, relativePath);
    }

    private static ProjectItem GetLayoutItem(IServiceProvider serviceProvider)
    {
      MvcProject project;
      string relativePath = GetFilePath(serviceProvider, "_Layout", out project);
      // for aspnetcore projects Layout file is present in Views/Shared or Pages/Shared folder
      string fileName = Path.Combine(project.ProjectFolder, relativePath);
      // If the layout is not directly under the base folder, its Shared subfolder is used instead.
      if (!File.Exists(fileName))
      {
        relativePath = GetFilePath(serviceProvider, "_Layout", out project, true);
        // An area without its own layout uses the project-wide shared layout.
        var sharedPath = Path.Combine(project.IsRazorPages ? "Pages" : "Views", "Shared", Path.GetFileName(relativePath));
        if (!File.Exists(Path.Combine(project.ProjectFolder, relativePath)) && File.Exists(Path.Combine(project.ProjectFolder, sharedPath)))
          relativePath = sharedPath;
      }
      return FileEditor.EnsureViewImportsFile(project, relativePath);
    }

    private static string GetFilePath(IServiceProvider serviceProvider, string fileName, out MvcProject project, bool inSharedFolder = false)
    {
      var scaffolderDescriptor = serviceProvider.GetService(typeof(IScaffolderDescriptor)) as ScaffolderDescriptor;
      var descriptor = scaffolderDescriptor.View;
      project = descriptor.ProjectItem.Project;

      fileName += project.IsCs ? ".cshtml" : ".vbhtml";
      // Razor Pages projects keep views under Pages, and MVC projects under Views.
      var baseFolder = project.IsRazorPages ? "Pages" : "Views";
      if (inSharedFolder)
      {
        baseFolder = Path.Combine(baseFolder, "Shared");
      }
      var file = string.IsNullOrEmpty(descriptor.AreaName)
        ? Path.Combine(baseFolder, fileName)
        : Path.Combine("Areas", descriptor.AreaName, baseFolder, fileName);
      return file;
    }
  }
}
