// Stand-in for the designer API's metadata part (Microsoft.VisualStudio.DesignTools.Extensibility.Metadata): the attribute
// table that a design assembly hands the designer, keyed by full type names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.VisualStudio.DesignTools.Extensibility.Metadata
{
    /// <summary>Implemented by the class that <see cref="ProvideMetadataAttribute"/> names; the designer reads its table.</summary>
    public interface IProvideAttributeTable
    {
        AttributeTable AttributeTable { get; }
    }

    /// <summary>Names the design assembly's table class to the designer.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ProvideMetadataAttribute : Attribute
    {
        public ProvideMetadataAttribute(Type metadataProviderType) { MetadataProviderType = metadataProviderType; }

        public Type MetadataProviderType { get; private set; }
    }

    /// <summary>Attributes for types (member "") and their members, as the designer reads them.</summary>
    public class AttributeTable
    {
        private readonly Dictionary<string, Dictionary<string, List<Attribute>>> _types;

        protected internal AttributeTable(Dictionary<string, Dictionary<string, List<Attribute>>> types) { _types = types; }

        public IEnumerable<string> TypeNames { get { return _types.Keys; } }

        public IEnumerable<string> GetMemberNames(string typeName)
        {
            Dictionary<string, List<Attribute>> members;
            return _types.TryGetValue(typeName, out members) ? members.Keys.Where(m => m.Length > 0) : Enumerable.Empty<string>();
        }

        /// <summary>The attributes of a type, or of one of its members when <paramref name="memberName"/> is given.</summary>
        public IEnumerable<Attribute> GetCustomAttributes(string typeName, string memberName = null)
        {
            Dictionary<string, List<Attribute>> members;
            List<Attribute> list;
            return _types.TryGetValue(typeName, out members) && members.TryGetValue(memberName ?? "", out list) ? list : Enumerable.Empty<Attribute>();
        }
    }

    /// <summary>Collects attributes by type name; attributes added twice for one type or member are merged.</summary>
    public class AttributeTableBuilder
    {
        private readonly Dictionary<string, Dictionary<string, List<Attribute>>> _types = new Dictionary<string, Dictionary<string, List<Attribute>>>();

        public void AddCustomAttributes(string typeName, params Attribute[] attributes)
        {
            AddCustomAttributes(typeName, "", attributes);
        }

        public void AddCustomAttributes(string typeName, string memberName, params Attribute[] attributes)
        {
            if (typeName == null) throw new ArgumentNullException("typeName");
            Dictionary<string, List<Attribute>> members;
            if (!_types.TryGetValue(typeName, out members)) _types[typeName] = members = new Dictionary<string, List<Attribute>>();
            List<Attribute> list;
            if (!members.TryGetValue(memberName ?? "", out list)) members[memberName ?? ""] = list = new List<Attribute>();
            list.AddRange(attributes);
        }

        public AttributeTable CreateTable()
        {
            return new AttributeTable(Copy());
        }

        protected Dictionary<string, Dictionary<string, List<Attribute>>> Copy()
        {
            return _types.ToDictionary(t => t.Key, t => t.Value.ToDictionary(m => m.Key, m => m.Value.ToList()));
        }
    }

    /// <summary>The types the property grid offers when items are added to a collection property.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class NewItemTypesAttribute : Attribute
    {
        public NewItemTypesAttribute(params string[] typeNames) { TypeNames = typeNames; }

        public string[] TypeNames { get; private set; }

        public override object TypeId { get { return this; } }
    }

    /// <summary>Names a type by its full name, without loading it.</summary>
    public class TypeIdentifier
    {
        public TypeIdentifier(string fullName) { FullName = fullName; }

        public string FullName { get; private set; }

        public string Name { get { return FullName.Substring(FullName.LastIndexOf('.') + 1); } }

        public override string ToString() { return FullName; }
    }

    /// <summary>Names a property of a type.</summary>
    public class PropertyIdentifier
    {
        public PropertyIdentifier(TypeIdentifier declaringType, string name)
        {
            DeclaringType = declaringType;
            Name = name;
        }

        public TypeIdentifier DeclaringType { get; private set; }

        public string Name { get; private set; }
    }
}
