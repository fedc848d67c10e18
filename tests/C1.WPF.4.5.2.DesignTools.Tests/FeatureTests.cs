using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Features;
using Microsoft.VisualStudio.DesignTools.Extensibility.Interaction;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;
using Microsoft.VisualStudio.DesignTools.Extensibility.Model;
using Xunit;

namespace C1.WPF.Design.Tests
{
    /// <summary>
    /// The features the tables register, run as the designer runs them: initializers on a dropped item, menu actions
    /// and task providers on the primary selection.
    /// </summary>
    public class FeatureTests
    {
        /// <summary>
        /// One editing context shared by every feature call.
        /// </summary>
        private static readonly EditingContext Context = new EditingContext();

        /// <summary>
        /// 028's table names WPF types, so it can't be read where WPF doesn't run (Mono): its features are taken by the
        /// types its hook registers.
        /// </summary>
        private static T Feature<T>(string name)
        {
            var table = typeof(C1.WPF.Design.ProvideAttributeTable);
            // The nested type is non-public, so it is created with nonPublic set to true. Without
            // a nested type of that name, a type in C1.Design of the same assembly is used.
            return (T)Activator.CreateInstance(table.GetNestedType(name, BindingFlags.NonPublic) ?? table.Assembly.GetType("C1.Design." + name), true);
        }

        private static ModelItem Item(string type)
        {
            return new ModelItem(new TypeIdentifier(type));
        }

        [Fact]
        public void TabControlGetsOneTabOnce()
        {
            var tabs = Item("C1.WPF.C1TabControl");
            var initializer = Feature<DefaultInitializer>("C1TabControlInitializer");
            initializer.InitializeDefaults(tabs, Context);
            // The second call must not add another tab.
            initializer.InitializeDefaults(tabs, Context);
            var tab = tabs.Content.Collection.Single();
            Assert.Equal("C1.WPF.C1TabItem", tab.ItemType.FullName);
            Assert.Equal("TabItem", tab.Properties["Header"].Value);

            var dock = Item("C1.WPF.C1DockTabControl");
            // The same initializer leaves a dock tab control empty.
            initializer.InitializeDefaults(dock, Context);
            Assert.Empty(dock.Content.Collection);
        }

        [Fact]
        public void InitializersSetAndClearSizes()
        {
            var tree = Item("C1.WPF.C1TreeView");
            Feature<DefaultInitializer>("ItemsControlInitializer").InitializeDefaults(tree, Context);
            Assert.Equal(new object[] { 100.0, 200.0 }, new[] { tree.Properties["Height"].Value, tree.Properties["Width"].Value });

            var item = Item("C1.WPF.C1ComboBoxItem");
            item.Properties["Width"].SetValue(120.0);
            item.Properties["HorizontalAlignment"].SetValue("Left");
            // The explicit Width and alignment must be cleared, not kept.
            Feature<DefaultInitializer>("ComboBoxItemInitializer").InitializeDefaults(item, Context);
            Assert.False(item.Properties["Width"].IsSet || item.Properties["HorizontalAlignment"].IsSet);
        }

        [Fact]
        public void RibbonAndToolStripAreFilledFromXmlAndReset()
        {
            var table = TableTests.Table("C1.WPF.RichTextBox.Ribbon.DesignTools");
            foreach (var type in new[] { "C1.WPF.RichTextBox.Ribbon.C1RichTextBoxRibbon", "C1.WPF.RichTextBox.Ribbon.C1RichTextBoxToolStrip" })
            {
                var features = table.GetCustomAttributes(type).Cast<FeatureAttribute>().Select(f => Activator.CreateInstance(f.FeatureProviderType, true)).ToList();
                var dropped = Item(type);
                features.OfType<DefaultInitializer>().Single().InitializeDefaults(dropped, Context);
                // A snapshot of the dropped tools. A foreign item is then added, and Reset must
                // restore exactly this list.
                var tools = dropped.Content.Collection.Select(i => i.ItemType.FullName).ToList();
                dropped.Content.Collection.Add(Item("C1.WPF.Ribbon.RibbonTabItem"));

                var reset = (MenuAction)features.OfType<PrimarySelectionContextMenuProvider>().Single().Items.Single();
                Assert.Equal("Reset Tools", reset.DisplayName);
                reset.RaiseExecute(new MenuActionEventArgs(Context, new Selection(dropped)));
                Assert.Equal(tools, dropped.Content.Collection.Select(i => i.ItemType.FullName));
            }
        }

        [Fact]
        public void RibbonTabHoldsGroupsSizesAndToolStrips()
        {
            var ribbon = Item("C1.WPF.RichTextBox.Ribbon.C1RichTextBoxRibbon");
            var table = TableTests.Table("C1.WPF.RichTextBox.Ribbon.DesignTools");
            // This assumes the first feature registered for the ribbon is its initializer. The
            // cast fails otherwise.
            var type = table.GetCustomAttributes(ribbon.ItemType.FullName).Cast<FeatureAttribute>().First().FeatureProviderType;
            ((DefaultInitializer)Activator.CreateInstance(type, true)).InitializeDefaults(ribbon, Context);

            Assert.Equal("Top", ribbon.Properties["VerticalAlignment"].Value);
            var tab = ribbon.Content.Collection.Single();
            Assert.Equal(new object[] { "Edit", "Font" }, tab.Content.Collection.Select(g => g.Properties["Header"].Value));
            var edit = tab.Content.Collection[0];
            // One group size definition set holding three sizes.
            Assert.Equal(3, edit.Properties["GroupSizeDefinitions"].Collection.Single().Content.Collection.Count);
            Assert.Equal("C1.WPF.RichTextBox.Ribbon.PasteTool", edit.Content.Collection[0].ItemType.FullName);
            var strip = tab.Content.Collection[1].Content.Collection.Single();
            Assert.Equal("C1.WPF.Ribbon.C1ToolStrip", strip.ItemType.FullName);
            Assert.Contains(strip.Content.Collection, t => t.ItemType.FullName == "C1.WPF.Ribbon.C1ToolSeparator");
        }

        [Fact]
        public void SelectedTabItemBecomesItsTabControlsSelectedItem()
        {
            // The provider looks up the tab types, so the control assembly must be resolvable
            // first.
            ControlAssembly.Resolve();
            var provider = Feature<PrimarySelectionTaskProvider>("TabItemPrimarySelectionTaskProvider");
            var tabs = Item("C1.WPF.C1TabControl");
            tabs.Content.Collection.Add(Item("C1.WPF.C1TabItem"));
            var second = Item("C1.WPF.C1TabItem");
            tabs.Content.Collection.Add(second);
            provider.SelectionChanged(second);
            Assert.Same(second, tabs.Properties["SelectedItem"].Value);

            var panel = Item("C1.WPF.C1DockPanel");
            var loose = Item("C1.WPF.C1TabItem");
            panel.Content.Collection.Add(loose);
            // A tab item outside a tab control sets no SelectedItem. An item with no parent at all
            // must not throw.
            provider.SelectionChanged(loose);
            provider.SelectionChanged(Item("C1.WPF.C1TabItem"));
            Assert.False(panel.Properties["SelectedItem"].IsSet);
        }

        [Fact]
        public void AboutMenuNamesTheSelectionAndShowsItsLicenceBox()
        {
            var controls = ControlAssembly.Resolve();
            var about = Feature<PrimarySelectionContextMenuProvider>("AboutContextMenuProvider");
            var e = new MenuActionEventArgs(Context, new Selection(Item("C1.WPF.C1TabItem")));
            // The status update names the action after the selection before Items is read.
            about.RaiseUpdateItemStatus(e);
            var action = (MenuAction)about.Items.Single();
            Assert.Equal("About C1TabItem...", action.DisplayName);
            action.RaiseExecute(e);
            // The emitted ShowAboutBox records the type it was passed.
            Assert.Same(controls.GetType("C1.WPF.C1TabItem"), controls.GetType("C1.Util.Licensing.ProviderInfo").GetField("Shown").GetValue(null));
        }

        /// <summary>
        /// The control assembly the design assembly is made for (C1.WPF.4.5.2), made here with the types the features look
        /// up: the tab control and item, and the licence provider whose about box records the type it shows.
        /// </summary>
        private static class ControlAssembly
        {
            private static Assembly _assembly;

            internal static Assembly Resolve()
            {
                // Cached so the assembly and its AssemblyResolve handler are created only once.
                if (_assembly != null) return _assembly;
                // Run access keeps the assembly in memory only.
                var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("C1.WPF.4.5.2"), AssemblyBuilderAccess.Run);
                var module = builder.DefineDynamicModule("C1.WPF.4.5.2");
                module.DefineType("C1.WPF.C1TabControl", TypeAttributes.Public).CreateType();
                module.DefineType("C1.WPF.C1TabItem", TypeAttributes.Public).CreateType();
                // LicenseInfo exists only as the second parameter type of ShowAboutBox.
                var licenseInfo = module.DefineType("C1.Util.Licensing.LicenseInfo", TypeAttributes.Public).CreateType();
                // Abstract plus Sealed is how a static class is declared in IL.
                var provider = module.DefineType("C1.Util.Licensing.ProviderInfo", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
                var shown = provider.DefineField("Shown", typeof(Type), FieldAttributes.Public | FieldAttributes.Static);
                var il = provider.DefineMethod("ShowAboutBox", MethodAttributes.Public | MethodAttributes.Static, typeof(void), new[] { typeof(Type), licenseInfo }).GetILGenerator();
                // Stores the first argument, the Type, in the static Shown field.
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Stsfld, shown);
                il.Emit(OpCodes.Ret);
                provider.CreateType();
                _assembly = builder;
                // Loads by this name get the dynamic assembly. Other names get null, so other
                // handlers still run.
                AppDomain.CurrentDomain.AssemblyResolve += (s, e) => new AssemblyName(e.Name).Name == "C1.WPF.4.5.2" ? builder : null;
                return builder;
            }
        }
    }
}
