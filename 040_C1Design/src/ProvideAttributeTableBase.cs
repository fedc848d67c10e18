using System;
using System.Diagnostics;
using System.Reflection;
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

/// <summary>
/// Base of the design assemblies' attribute tables: the designer reads <see cref="AttributeTable"/>, which runs the
/// derived table's <see cref="AttributeTableHook"/>. Types are named by their short name in the control namespace
/// (the table's namespace without ".Design") or by their full name.
/// </summary>
public abstract class ProvideAttributeTableBase : IProvideAttributeTable
{
    /// <summary>
    /// The designer host the table is built for.
    /// </summary>
    public enum VSHost
    {
        Studio,
        Blend
    }

    private AttributeTableBuilder _builder;

    /// <summary>
    /// Blend runs as its own process; every other host is taken as Visual Studio.
    /// </summary>
    protected VSHost HostType
    {
        get { return Process.GetCurrentProcess().ProcessName.StartsWith("Blend", StringComparison.OrdinalIgnoreCase) ? VSHost.Blend : VSHost.Studio; }
    }

    /// <summary>
    /// Gets a new table with the attributes the derived table adds.
    /// </summary>
    public AttributeTable AttributeTable
    {
        get
        {
            _builder = new AttributeTableBuilder();
            AttributeTableHook();
            return _builder.CreateTable();
        }
    }

    /// <summary>
    /// Adds the table's attributes.
    /// </summary>
    protected abstract void AttributeTableHook();

    /// <summary>
    /// A main control: shown in the toolbox; <paramref name="blend"/> overrides that for Blend.
    /// </summary>
    protected void Main(string typeName, bool? blend = null)
    {
        Toolbox(typeName, true, blend, null);
    }

    /// <summary>
    /// A part of a control: hidden in the Studio toolbox, listed under "Control Parts" in Blend unless <paramref name="blend"/> is false.
    /// </summary>
    protected void Part(string typeName, bool? blend = null)
    {
        Toolbox(typeName, false, blend ?? true, "Control Parts");
    }

    /// <summary>
    /// A panel: shown in the toolbox under "Panels".
    /// </summary>
    protected void Panel(string typeName, bool? blend = null)
    {
        Toolbox(typeName, true, blend, "Panels");
    }

    /// <summary>
    /// A type kept out of the toolbox; <paramref name="blend"/> true still shows it in Blend.
    /// </summary>
    protected void NoBrowsable(string typeName, bool? blend = null)
    {
        Toolbox(typeName, false, blend, null);
    }

    /// <summary>
    /// A control shown only in Blend, under "Basic Controls".
    /// </summary>
    protected void BasicBlendOnly(string typeName)
    {
        Toolbox(typeName, false, true, "Basic Controls");
    }

    protected void AddCustomAttributes(string typeName, params Attribute[] attributes)
    {
        _builder.AddCustomAttributes(FullName(typeName), attributes);
    }

    protected void AddCustomAttributes(string typeName, string memberName, params Attribute[] attributes)
    {
        _builder.AddCustomAttributes(FullName(typeName), memberName, attributes);
    }

    /// <summary>
    /// Loads the control assembly a design assembly is made for: its name without the ".Design" or ".DesignTools" ending.
    /// </summary>
    public static Assembly GetC1ControlAssembly(Assembly designAssembly)
    {
        string name = designAssembly.GetName().Name;
        return Assembly.Load(name.Substring(0, name.LastIndexOf(".Design", StringComparison.Ordinal)));
    }

    private void Toolbox(string typeName, bool studio, bool? blend, string category)
    {
        bool shown = HostType == VSHost.Studio ? studio : blend ?? studio;
        AddCustomAttributes(typeName, new ToolboxBrowsableAttribute(shown));
        if (shown && category != null)
            AddCustomAttributes(typeName, new ToolboxCategoryAttribute(category, false));
    }

    private string FullName(string typeName)
    {
        string ns = GetType().Namespace;
        return typeName.Contains(".") ? typeName : ns.Substring(0, ns.LastIndexOf(".Design", StringComparison.Ordinal)) + "." + typeName;
    }
}
