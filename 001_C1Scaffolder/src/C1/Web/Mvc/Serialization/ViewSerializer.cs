using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using C1.Scaffolder.Scaffolders;
using C1.Scaffolder.VS;
using C1.Web.Mvc.Services;

namespace C1.Web.Mvc.Serialization
{
    /// <summary>
    /// Writes a component as view markup: a Razor code block for ASP.NET MVC, a tag helper for ASP.NET Core.
    /// Only settings that differ from their defaults are written.
    /// </summary>
    internal static class ViewSerializer
    {
        public static string SerializeComponent(object component, IServiceProvider serviceProvider)
        {
            // No indent and no parsed control: fresh markup whose form follows the project type.
            return UpdateComponent(component, serviceProvider, null, null);
        }

        /// <summary>
        /// With a parsed control, the markup keeps its form (code block or tag), its expression settings and
        /// the settings the component doesn't know, as they were written.
        /// </summary>
        public static string UpdateComponent(object component, IServiceProvider serviceProvider, string indent, MVCControl parsedSetting)
        {
            var project = serviceProvider.GetService(typeof(IMvcProject)) as MvcProject;
            // A parsed control keeps its own form even where the project would choose the other.
            // Without an MVC project, the code block is used.
            var codeType = parsedSetting != null ? parsedSetting.CodeType
                : project != null && project.IsAspNetCore ? BlockCodeType.Tag : BlockCodeType.Code;
            var name = component is Component ? ((Component)component).Name : component.GetType().Name;
            var settings = GetSettings(component);
            // A parsed setting is rewritten from the component only when the component writes a
            // setting of exactly that name. All other settings, and every expression, are copied
            // as written.
            var raw = parsedSetting == null ? new List<MVCProperty>()
                : parsedSetting.Properties.Values.Where(p => p.NeedTextEditor || !settings.Any(s => s.Key == p.Name)).ToList();
            var sb = new StringBuilder();
            indent = indent ?? string.Empty;

            if (codeType == BlockCodeType.Tag)
            {
                // Example: FlexGrid gives <c1-flex-grid>.
                var tag = "c1-" + ToKebab(name);
                sb.Append(indent).Append('<').Append(tag);
                // Scalar settings become attributes, and lists become child tags below.
                AppendAttributes(sb, settings.Where(s => !(s.Value is IList)));
                foreach (var p in raw)
                {
                    // Parsed tag values were read without their quotes and hold none, so they go
                    // back unescaped.
                    sb.Append(' ').Append(ToKebab(p.Name)).Append("=\"").Append(p.Value).Append('"');
                }

                sb.Append('>').AppendLine();
                // The old inner markup is kept only when no child lists are written, so children
                // are not written twice.
                if (parsedSetting != null && !string.IsNullOrWhiteSpace(parsedSetting.InnerContent) && !settings.Any(s => s.Value is IList))
                {
                    // Outer line breaks are trimmed so the tag does not gain blank lines.
                    sb.Append(parsedSetting.InnerContent.Trim('\r', '\n')).AppendLine();
                }

                // Each list becomes child tags, four spaces deeper than the control.
                foreach (var list in settings.Where(s => s.Value is IList))
                {
                    AppendTagItems(sb, (IList)list.Value, indent + "    ");
                }

                sb.Append(indent).Append("</").Append(tag).Append('>');
            }
            else
            {
                // Example: @(Html.C1().FlexGrid<Product>() with a model type, then one call per
                // line.
                sb.Append(indent).Append("@(Html.C1().").Append(name).Append(GetGenericParameter(serviceProvider)).Append("()");
                foreach (var setting in settings)
                {
                    sb.AppendLine().Append(indent).Append("    ");
                    AppendCall(sb, setting.Key, setting.Value, indent + "    ");
                }

                foreach (var p in raw)
                {
                    // Code-block values keep their quotes and are written back as they stand.
                    sb.AppendLine().Append(indent).Append("    .").Append(p.Name).Append('(').Append(p.Value).Append(')');
                }

                sb.AppendLine().Append(indent).Append(')');
            }

            return sb.ToString();
        }

        private static string GetGenericParameter(IServiceProvider serviceProvider)
        {
            var descriptor = serviceProvider.GetService(typeof(IScaffolderDescriptor)) as ScaffolderDescriptor;
            object modelType;
            // Nothing is written unless the descriptor asks for the generic argument and has a
            // non-null ModelType parameter.
            if (descriptor == null || !descriptor.ShouldSerializeGenericParameter || descriptor.TemplateParameters == null
                || !descriptor.TemplateParameters.TryGetValue("ModelType", out modelType) || modelType == null)
            {
                return string.Empty;
            }

            return "<" + modelType + ">";
        }

        /// <summary>
        /// The browsable, writable settings whose values differ from their defaults; lists count when they hold items.
        /// </summary>
        private static List<KeyValuePair<string, object>> GetSettings(object component)
        {
            var settings = new List<KeyValuePair<string, object>>();
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(component))
            {
                // Non-browsable members, such as Name and ParsedSetting, are never written.
                if (!property.IsBrowsable)
                {
                    continue;
                }

                var value = property.GetValue(component);
                // Lists are checked before the read-only test because list properties are
                // get-only. Empty lists are left out.
                if (value is IList)
                {
                    if (((IList)value).Count > 0)
                    {
                        settings.Add(new KeyValuePair<string, object>(property.Name, value));
                    }

                    continue;
                }

                // Read-only members and object-valued members are not written.
                if (property.IsReadOnly || !IsScalar(property.PropertyType))
                {
                    continue;
                }

                var defaultValue = property.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                // DefaultValue must carry the property's exact type: DefaultValue(1) on a double
                // never matches. Without the attribute, null or the zero value counts as default,
                // so 0 and false are never written.
                var isDefault = defaultValue != null ? Equals(defaultValue.Value, value)
                    : value == null || (property.PropertyType.IsValueType && Equals(Activator.CreateInstance(property.PropertyType), value));
                if (!isDefault)
                {
                    settings.Add(new KeyValuePair<string, object>(property.Name, value));
                }
            }

            return settings;
        }

        private static bool IsScalar(Type type)
        {
            // Nullable types count by their underlying type: int? is scalar, a class is not.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || (Nullable.GetUnderlyingType(type) != null && IsScalar(Nullable.GetUnderlyingType(type)));
        }

        private static void AppendCall(StringBuilder sb, string name, object value, string indent)
        {
            var list = value as IList;
            if (list == null)
            {
                sb.Append('.').Append(name).Append('(').Append(ToCode(value)).Append(')');
                return;
            }

            // A list is written as a builder: .Items(items => { items.AddTile().Header("A"); }).
            sb.Append('.').Append(name).Append("(items => {");
            foreach (var item in list)
            {
                // The builder method comes from the item's type name: a FlowTile gives
                // items.AddFlowTile().
                sb.AppendLine().Append(indent).Append("    items.Add").Append(item.GetType().Name).Append("()");
                foreach (var setting in GetSettings(item))
                {
                    // Item settings follow on the same line. Nested lists recurse one level
                    // deeper.
                    AppendCall(sb, setting.Key, setting.Value, indent + "    ");
                }

                sb.Append(';');
            }

            sb.AppendLine().Append(indent).Append("})");
        }

        private static void AppendTagItems(StringBuilder sb, IList items, string indent)
        {
            foreach (var item in items)
            {
                // Example: a Cell gives <c1-cell>. Each level nests four spaces deeper.
                var tag = "c1-" + ToKebab(item.GetType().Name);
                var settings = GetSettings(item);
                sb.Append(indent).Append('<').Append(tag);
                AppendAttributes(sb, settings.Where(s => !(s.Value is IList)));
                // Items always get an end tag, even when they have no children.
                sb.Append('>').AppendLine();
                foreach (var list in settings.Where(s => s.Value is IList))
                {
                    AppendTagItems(sb, (IList)list.Value, indent + "    ");
                }

                sb.Append(indent).Append("</").Append(tag).Append('>').AppendLine();
            }
        }

        private static void AppendAttributes(StringBuilder sb, IEnumerable<KeyValuePair<string, object>> settings)
        {
            foreach (var setting in settings)
            {
                // Double quotes become &quot; so a value cannot end its attribute.
                sb.Append(' ').Append(ToKebab(setting.Key)).Append("=\"").Append(ToTagValue(setting.Value).Replace("\"", "&quot;")).Append('"');
            }
        }

        private static string ToCode(object value)
        {
            if (value is string)
            {
                // Backslashes are doubled before quotes are escaped, so the backslashes added for
                // quotes are not doubled again.
                return "\"" + ((string)value).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            }

            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }

            if (value is Enum)
            {
                // Example: LayoutType.AutoGrid, using the enum's own name without its namespace.
                return value.GetType().Name + "." + value;
            }

            if (value is DateTime)
            {
                var d = (DateTime)value;
                // Seconds are the finest part written; milliseconds are dropped.
                return string.Format(CultureInfo.InvariantCulture, "new DateTime({0}, {1}, {2}, {3}, {4}, {5})", d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
            }

            // Numbers use the invariant culture, so 1.5 keeps its dot in any locale.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string ToTagValue(object value)
        {
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }

            if (value is DateTime)
            {
                // "s" gives the sortable yyyy-MM-ddTHH:mm:ss form, with no fraction and no zone.
                return ((DateTime)value).ToString("s", CultureInfo.InvariantCulture);
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "FlexGrid" gives "flex-grid".
        /// </summary>
        internal static string ToKebab(string name)
        {
            // A dash goes before each capital that follows a lower-case letter or a digit. Runs of
            // capitals stay together: MVCControl gives "mvccontrol".
            return Regex.Replace(name, @"(?<=[a-z0-9])([A-Z])", "-$1").ToLowerInvariant();
        }
    }
}
