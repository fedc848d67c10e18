using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;
using Xunit;

namespace C1.WPF.Design.Tests
{
    /// <summary>
    /// The designer's part: the table class that the design assembly's ProvideMetadata names, created and read.
    /// </summary>
    public class TableTests
    {
        internal static AttributeTable Table(string designAssembly)
        {
            // The design assembly is loaded by name. Its ProvideMetadata type is created through a
            // public parameterless constructor.
            var provider = Assembly.Load(designAssembly).GetCustomAttribute<ProvideMetadataAttribute>().MetadataProviderType;
            return ((IProvideAttributeTable)Activator.CreateInstance(provider)).AttributeTable;
        }

        private static bool? Toolbox(AttributeTable table, string type)
        {
            // Null when no ToolboxBrowsable attribute is registered. SingleOrDefault throws if
            // there are several.
            return table.GetCustomAttributes(type).OfType<ToolboxBrowsableAttribute>().Select(a => (bool?)a.Browsable).SingleOrDefault();
        }

        [Fact]
        public void BaseTablesNameShortTypesInTheControlNamespace()
        {
            var rich = Table("C1.WPF.RichTextBox.4.5.2.DesignTools");
            Assert.True(Toolbox(rich, "C1.WPF.RichTextBox.C1RichTextBox"));
            Assert.False(Toolbox(rich, "C1.WPF.RichTextBox.C1PagesPanel"));
            // Two calls for one property merge.
            Assert.Equal(new Attribute[] { DesignerSerializationVisibilityAttribute.Hidden, BrowsableAttribute.No },
                rich.GetCustomAttributes("C1.WPF.RichTextBox.C1RichTextBox", "Painters"));

            var data = Table("C1.WPF.Data.DesignTools");
            Assert.True(Toolbox(data, "C1.Data.C1DataSource"));
            Assert.IsType<TypeConverterAttribute>(data.GetCustomAttributes("C1.Data.DataSource.FilterDescriptor", "Value").Single());

            // Blend-only editors stay out of the Visual Studio toolbox.
            Assert.False(Toolbox(Table("C1.WPF.DataGrid.Filters.4.5.2.DesignTools"), "C1.WPF.DataGrid.Filters.DataGridContentFilter"));
        }

        [Fact]
        public void DesignToolsAndThemeTablesNameFullTypes()
        {
            var maps = Table("C1.WPF.Maps.DesignTools");
            Assert.Equal(new[] { "MapItemsLayer", "MapTilesLayer", "MapVirtualLayer", "VectorLayer", "MapToolsLayer" },
                maps.GetCustomAttributes("C1.WPF.Maps.C1Maps", "Layers").Cast<NewItemTypesAttribute>().Select(a => a.TypeNames.Single().Substring("C1.WPF.Maps.".Length)));

            var grid = Table("C1.WPF.Grid.DesignTools");
            Assert.Equal("Common", grid.GetCustomAttributes("C1.WPF.Grid.FlexGrid", "Columns").Cast<CategoryAttribute>().Single().Category);
            Assert.False(Toolbox(grid, "C1.WPF.Grid.FullTextFilterBehavior"));

            var filter = Table("C1.WPF.FlexGridFilter.4.5.2.DesignTools");
            // The table covers exactly these two types, in this order.
            Assert.Equal(new[] { "C1.WPF.FlexGridFilter.ColumnFilterEditor", "C1.WPF.FlexGridFilter.HyperlinkButton" }, filter.TypeNames);
            Assert.False(Toolbox(filter, "C1.WPF.FlexGridFilter.HyperlinkButton"));
        }
    }
}
