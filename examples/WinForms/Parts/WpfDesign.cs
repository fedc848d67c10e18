using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Features;
using Microsoft.VisualStudio.DesignTools.Extensibility.Interaction;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;
using Microsoft.VisualStudio.DesignTools.Extensibility.Model;

namespace Examples
{
    internal static partial class Program
    {
        /// <summary>
        /// Does the XAML designer's part for the WPF design assemblies (one of each kind, or those named): creates the table
        /// that ProvideMetadata names, lists its attributes, drops each type that has an initializer and runs its menu items.
        /// </summary>
        [Part("wpf-design")]
        private static int WpfDesign(string[] args)
        {
            // Declared null first so the lambda can call itself. Strings are tested first, being
            // IEnumerable too: "ab" stays "ab", while new[] { 1, 2 } gives "[1, 2]".
            Func<object, string> text = null;
            text = v => v is string || !(v is IEnumerable) ? Convert.ToString(v) : "[" + string.Join(", ", ((IEnumerable)v).Cast<object>().Select(text)) + "]";
            // Gives Name(values) from the attribute's properties, leaving out TypeId, which every
            // Attribute has; Replace removes every "Attribute" in the type name, not only the
            // suffix.
            Func<Attribute, string> describe = a => a.GetType().Name.Replace("Attribute", "") + "(" + string.Join(", ", a.GetType().GetProperties()
                .Where(p => p.Name != "TypeId").Select(p => text(p.GetValue(a)))) + ")";
            // Prints the type and its set properties, then each item of every property's
            // collection on its own line, two spaces deeper.
            Func<ModelItem, string, string> show = null;
            show = (item, indent) => indent + item.ItemType.Name + string.Concat(item.Properties.Where(p => p.IsSet).Select(p => " " + p.Name + "=" + p.Value))
                + string.Concat(item.Properties.SelectMany(p => p.Collection).Select(c => "\n" + show(c, indent + "  ")));
            var context = new EditingContext();
            var names = args.Length > 0 ? args : new[] { "C1.WPF.RichTextBox.4.5.2.DesignTools", "C1.WPF.RichTextBox.Ribbon.DesignTools", "C1.WPF.Theming.Office2007.4.5.2.DesignTools", "C1.WPF.4.5.2.DesignTools" };
            // Each table is built in its own folder, NNN_*/bin/CONFIG/net48 beside what it needs, as this example is in examples/WinForms/bin/CONFIG/net48.
            var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            foreach (var name in names)
            {
                // Five levels up from examples/WinForms/bin/CONFIG/net48. Each folder d there is
                // tried as d/bin/CONFIG/net48/NAME.dll, and the first existing file wins.
                var file = Directory.GetDirectories(Path.Combine(output.FullName, "../../../../..")).Select(d => Path.Combine(d, "bin", output.Parent.Name, output.Name, name + ".dll")).FirstOrDefault(File.Exists);
                // A missing file and an assembly without ProvideMetadata both end at the message
                // below.
                var provider = file == null ? null : Assembly.LoadFrom(file).GetCustomAttribute<ProvideMetadataAttribute>()?.MetadataProviderType;
                if (provider == null)
                {
                    Console.WriteLine("== " + name + ": no designer table has this name");
                    continue;
                }
                Console.WriteLine("== " + name + ": " + provider.FullName);
                AttributeTable table;
                try
                {
                    var instance = Activator.CreateInstance(provider);
                    // A provider implementing neither interface fails the cast, and the catch
                    // below reports it.
                    table = instance is IProvideAttributeTable ? ((IProvideAttributeTable)instance).AttributeTable : ((Microsoft.Windows.Design.Metadata.IProvideAttributeTable)instance).AttributeTable;
                }
                catch (Exception ex)
                {
                    // A table whose code names WPF types can't be built where WPF doesn't run (Mono).
                    Console.WriteLine("  no table here: " + ex.GetType().Name + ": " + ex.Message);
                    continue;
                }
                foreach (var type in table.TypeNames)
                {
                    Console.WriteLine(type + ": " + string.Join(" ", table.GetCustomAttributes(type).Select(describe)));
                    foreach (var member in table.GetMemberNames(type))
                        Console.WriteLine("  ." + member + ": " + string.Join(" ", table.GetCustomAttributes(type, member).Select(describe)));
                    // The initializers and menu actions all change this one item, so each printout
                    // shows every change made so far.
                    var dropped = new ModelItem(new TypeIdentifier(type));
                    // true admits providers whose parameterless constructor isn't public.
                    var features = table.GetCustomAttributes(type).OfType<FeatureAttribute>().Select(f => Activator.CreateInstance(f.FeatureProviderType, true)).ToList();
                    foreach (var initializer in features.OfType<DefaultInitializer>())
                    {
                        initializer.InitializeDefaults(dropped, context);
                        Console.WriteLine("  dropped:\n" + show(dropped, "    "));
                    }
                    foreach (var menu in features.OfType<PrimarySelectionContextMenuProvider>())
                    {
                        var e = new MenuActionEventArgs(context, new Selection(dropped));
                        menu.RaiseUpdateItemStatus(e);
                        foreach (var action in menu.Items.OfType<MenuAction>())
                        {
                            // A failing action is printed, and the remaining actions still run.
                            try
                            {
                                action.RaiseExecute(e);
                                Console.WriteLine("  menu '" + action.DisplayName + "':\n" + show(dropped, "    "));
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("  menu '" + action.DisplayName + "': " + ex.GetType().Name + ": " + ex.Message);
                            }
                        }
                    }
                }
            }
            return 0;
        }
    }
}
