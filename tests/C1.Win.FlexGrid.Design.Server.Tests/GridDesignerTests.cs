using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using C1.Win.Design.Server.Designers.Generic;
using C1.Win.FlexGrid.Design.Server.Designers;
using WinFormsSurface;
using Xunit;

namespace C1.Win.FlexGrid.Design.Server.Tests
{
    /// <summary>
    /// The grid behind its licence check: a subclass of the grid's base declared here, carrying the grid's designer name.
    /// </summary>
    [Designer("C1.Win.FlexGrid.Design.C1FlexGridDesigner, C1.Win.FlexGrid.5.Design, Version=5.0.20203.468")]
    public class TestGrid : C1FlexGridBase
    {
        public TestGrid()
        {
            Initialize();
            EndInit();
        }
    }

    public class GridDesignerTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own server and grid.
        /// </summary>
        private readonly DesignToolsServer _server = new DesignToolsServer(typeof(C1ControlDesigner).Assembly, typeof(C1FlexGridDesigner).Assembly);
        private readonly TestGrid _grid;

        public GridDesignerTests()
        {
            _grid = (TestGrid)_server.CreateComponent(typeof(TestGrid));
        }

        [Fact]
        public void SmartTagPropertiesChangeTheGridAsDesignerEdits()
        {
            var designer = _server.GetDesigner(_grid);
            Assert.IsType<C1FlexGridDesigner>(designer);
            var list = ((ComponentDesigner)designer).ActionLists.OfType<GridDesignerActionList>().Single();
            // The smart tag lists the properties in this fixed order.
            Assert.Equal(new[] { "DataSource", "AllowAddNew", "AllowDelete", "AllowEditing", "AllowDragging", "AllowFiltering", "ShowHiddenColumns" },
                list.GetSortedActionItems().Cast<DesignerActionPropertyItem>().Select(i => i.MemberName));
            var changes = 0;
            ((IComponentChangeService)_grid.Site.GetService(typeof(IComponentChangeService))).ComponentChanged += (s, e) => changes++;
            var properties = TypeDescriptor.GetProperties(list);

            properties["AllowAddNew"].SetValue(list, true);
            properties["AllowFiltering"].SetValue(list, true);
            Assert.True(_grid.AllowAddNew && _grid.AllowFiltering);
            // Column reordering keeps whether rows can be dragged.
            _grid.AllowDragging = AllowDraggingEnum.Rows;
            properties["AllowDragging"].SetValue(list, true);
            Assert.Equal(AllowDraggingEnum.Both, _grid.AllowDragging);
            properties["AllowDragging"].SetValue(list, false);
            Assert.Equal(AllowDraggingEnum.Rows, _grid.AllowDragging);
            properties["ShowHiddenColumns"].SetValue(list, true);
            Assert.True(_grid.ShowHiddenColumns);
            var table = new DataTable();
            properties["DataSource"].SetValue(list, table);
            Assert.Same(table, _grid.DataSource);
            // At least 4 change events must have been counted by this point.
            Assert.True(changes >= 4);
        }

        [Fact]
        public void ColumnsEditorReplacesTheColumnsAndClampsFixedAndFrozen()
        {
            // 5 columns, 3 fixed and 1 frozen. After 4 columns are removed and one is added, 2 are
            // left, so Fixed is clamped to 2 and Frozen to 0.
            _grid.Cols.Count = 5;
            _grid.Cols.Fixed = 3;
            _grid.Cols.Frozen = 1;
            var model = _server.CreateCollectionEditor("FlexGridColumnCollectionEditor", typeof(ColumnCollection)).EditValue(null, _grid.Cols);
            // The last column is the one kept.
            var kept = (Column)model.Items[4];
            foreach (var column in model.Items.Take(4).ToArray())
                Assert.True(model.Remove(column));
            var added = (Column)model.AddNew(typeof(Column))[0];
            // Entries that are no columns are skipped.
            model.Items.Insert(0, "not a column");
            model.Commit();

            Assert.Equal(new[] { kept, added }, _grid.Cols.Cast<Column>());
            Assert.Equal(2, _grid.Cols.Fixed);
            Assert.Equal(0, _grid.Cols.Frozen);
        }

        [Fact]
        public void StylesEditorKeepsTheBuiltInStylesAndNamesNewOnesCustomStyleN()
        {
            _grid.Styles.Add("CustomStyle1");
            var editor = _server.CreateCollectionEditor("FlexGridStyleCollectionEditor", typeof(CellStyleCollection));
            var model = editor.EditValue(null, _grid.Styles);
            // 23 is 22 built-in styles plus CustomStyle1. Built-in styles cannot be removed; the
            // custom one at index 22 can.
            Assert.Equal(23, model.Items.Count);
            Assert.False(model.Remove(model.Items[21]));
            Assert.True(model.Remove(model.Items[22]));
            var style = (CellStyle)model.AddNew(typeof(CellStyle))[0];
            // The name is CustomStyle2 even though CustomStyle1 was removed earlier in this
            // session.
            Assert.Equal("CustomStyle2", style.Name);
            model.Commit();

            Assert.Equal(23, _grid.Styles.Count);
            Assert.False(_grid.Styles.Contains("CustomStyle1"));
            // A new style inherits from Normal.
            Assert.Same(_grid.Styles.Normal.Style, _grid.Styles["CustomStyle2"].Style.GetParent());
        }

        [Fact]
        public void StylesEditorNamesEachStyleAddedInOneSessionApart()
        {
            var editor = _server.CreateCollectionEditor("FlexGridStyleCollectionEditor", typeof(CellStyleCollection));
            var model = editor.EditValue(null, _grid.Styles);
            // Styles added before the commit still get distinct numbers.
            var first = (CellStyle)model.AddNew(typeof(CellStyle))[0];
            var second = (CellStyle)model.AddNew(typeof(CellStyle))[0];
            model.Commit();

            Assert.Equal(new[] { "CustomStyle1", "CustomStyle2" }, new[] { first.Name, second.Name });
            Assert.True(_grid.Styles.Contains("CustomStyle1"));
            Assert.True(_grid.Styles.Contains("CustomStyle2"));
        }
    }
}
