using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Text;
using System.Collections.Generic;

using EnvDTE;

using C1.Scaffolder.Extensions;

namespace C1.Scaffolder.VS
{
  /// <summary>
  /// Provides methods to edit Web.Config (MVC) files 
  /// </summary>
  internal class WebConfigEditor
  {
    /// <summary>
    /// Inserts missing Import statements in the web.config file if required
    /// </summary>
    /// <param name="item"></param>
    /// <param name="imports"></param>
    public static void AddImports(ProjectItem item, IEnumerable<string> imports)
    {
      var reader = new StringReader(item.GetAllText());
      var doc = XDocument.Load(reader);
      AddImports(doc, imports);
      // The writer reports the declaration's encoding, so the saved declaration keeps the original
      // encoding instead of StringWriter's UTF-16.
      var writer = new EncodedStringWriter(doc.Declaration.Encoding);
      doc.Save(writer);
      item.ReplaceAllText(writer.ToString());
    }

    private static void AddImports(XDocument doc, IEnumerable<string> imports)
    {
      var namespacesNode = doc.XPathSelectElement("/configuration/system.web.webPages.razor/pages/namespaces");
      Action<string> addIfMissing = ns =>
      {
        // The namespace goes into the XPath literal as it is, and an existing add element with
        // that namespace is kept rather than duplicated.
        var node = namespacesNode.XPathSelectElement($"add[@namespace='{ns}']");
        if (node != null) return;
        var addedNodeForControls = new XElement("add");
        addedNodeForControls.SetAttributeValue("namespace", ns);
        namespacesNode.Add(addedNodeForControls);
      };
      foreach (var import in imports)
      {
        addIfMissing(import);
      }
    }
  }

  /// <summary>
  /// Implements encoding for XML output
  /// </summary>
  internal class EncodedStringWriter : StringWriter
  {
    private Encoding _encoding;

    public EncodedStringWriter(Encoding encoding)
    {
      _encoding = encoding;
    }

    /// <summary>
    /// Initializes a new instance of the EncodedStringWriter class with the specified encoding name.
    /// If the specified encoding name is not valid, no encoding is set.
    /// </summary>
    /// <param name="encoding"></param>
    public EncodedStringWriter(string encoding)
    {
      // A null or empty name leaves the encoding null, the same as an unknown name.
      if (!string.IsNullOrEmpty(encoding))
      {
        try
        {
          _encoding = Encoding.GetEncoding(encoding);
        }
        catch
        {
          // An unknown encoding name is not treated as an error; the encoding is simply left null.
          _encoding = null;
        }
      }
    }

    public override Encoding Encoding
    {
      get { return _encoding; }
    }
  }
}
