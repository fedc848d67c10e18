using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using C1.Web.Mvc.Fluent;
using C1.Web.Mvc.TransposedMultiRow.Fluent;
using Newtonsoft.Json.Linq;
using Xunit;

namespace C1.Web.Mvc.TransposedMultiRow.Tests
{
    public class TransposedMultiRowTests
    {
        public class Product
        {
            public string Name { get; set; }
            public double Price { get; set; }
            public string Country { get; set; }
        }

        private static readonly List<Product> Products = new List<Product>
        {
            new Product { Name = "Chai", Price = 18, Country = "India" },
            new Product { Name = "Tofu", Price = 23.25, Country = "Japan" },
            new Product { Name = "Syrup", Price = 10, Country = "UK" }
        };

        /// <summary>
        /// The helper of a view of the request, as a view's Html.
        /// </summary>
        private static HtmlHelper Html(string query = "")
        {
            // The query string is where the grid reads its sort descriptor from, as "mr.sort",
            // which is the control id without its "#".
            var context = new HttpContext(new HttpRequest("", "http://localhost/Home/MultiRow", query), new HttpResponse(TextWriter.Null));
            return new HtmlHelper(new ViewContext { HttpContext = new HttpContextWrapper(context) }, new ViewPage());
        }

        /// <summary>
        /// The site's multi-row: a row header group, a group of two cells over two columns, and a
        /// cell two rows high.
        /// </summary>
        private static JObject Render(string query = "")
        {
            // Group 0 is the row header (Name). In group 1, index 0 is Price spanning two columns
            // and index 1 is Country spanning two rows.
            var grid = Html(query).C1().TransposedMultiRow<Product>("#mr").Bind(Products)
                .LayoutDefinition(l =>
                {
                    l.Add().IsRowHeader(true).Cells(c => c.Add().Binding("Name"));
                    l.Add().Header("Sale").Colspan(2).Cells(c => { c.Add().Binding("Price").Colspan(2); c.Add().Binding("Country").Rowspan(2); });
                })
                .ShowGroupPanel().Filterable();
            // The create call must end the markup. Its last argument, the options JSON, is
            // captured.
            var match = Regex.Match(grid.ToHtmlString(), @"c1\.mvc\.create\(""grid\.transposedmultirow\.TransposedMultiRow"", ""#mr"", (.*)\);</script>$");
            // On failure the message shows the rendered markup.
            Assert.True(match.Success, grid.ToHtmlString());
            return JObject.Parse(match.Groups[1].Value);
        }

        [Fact]
        public void RendersTheLayoutOfGroupsAndCells_WithGroupPanelAndFilter()
        {
            var options = Render();
            var groups = (JArray)options["layoutDefinition"];
            Assert.True((bool)groups[0]["isRowHeader"]);
            Assert.Equal("Sale", (string)groups[1]["header"]);
            Assert.Equal(2, (int)groups[1]["colspan"]);
            Assert.Equal(2, (int)groups[1]["cells"][0]["colspan"]);
            Assert.Equal(2, (int)groups[1]["cells"][1]["rowspan"]);
            Assert.Equal(new[] { "FlexGridGroupPanel", "FlexGridFilter" }, options["extenders"].Select(e => (string)e["type"]));
            // Unsupported options stay off the client; AutoGenerateColumns is written though hidden.
            Assert.False((bool)options["autoGenerateColumns"]);
            // A null here means the key is absent from the options, not set to null.
            Assert.Null(options["columns"]);
            Assert.Null(options["allowDragging"]);
        }

        [Fact]
        public void ASortDescriptor_SortsTheItemsByTheCellThatItsGroupAndIndexName()
        {
            // Group 1, index 0 is the Price cell. Descending gives 23.25, 18, 10.
            var sort = "mr.sort=" + HttpUtility.UrlEncode("{\"column\":{\"group\":1,\"index\":0},\"ascending\":false}");
            Assert.Equal(new[] { 23.25, 18, 10 }, Render(sort)["itemsSource"].Select(i => (double)i["Price"]));
            // Group 1, index 1 is the Country cell. With "ascending" left out, the items come back
            // in ascending country order.
            sort = "mr.sort=" + HttpUtility.UrlEncode("{\"column\":{\"group\":1,\"index\":1}}");
            Assert.Equal(new[] { "India", "Japan", "UK" }, Render(sort)["itemsSource"].Select(i => (string)i["Country"]));
        }

        [Theory]
        [InlineData("{\"column\":{\"index\":0}}")]
        [InlineData("{\"column\":{\"group\":1,\"index\":2}}")]
        public void ASortDescriptorOutsideTheLayout_LeavesTheItemsInTheirOrder(string descriptor)
        {
            // One descriptor has no group and the other names index 2, but group 1 has only two
            // cells. Either way the items keep their bound order.
            var items = Render("mr.sort=" + HttpUtility.UrlEncode(descriptor))["itemsSource"];
            Assert.Equal(new[] { "Chai", "Tofu", "Syrup" }, items.Select(i => (string)i["Name"]));
        }

        [Fact]
        public void ScriptsBuilder_RegistersTheGridScriptThenTheTransposedMultiRowScript()
        {
            // Each script is found by its marker comment. The multi-row script must appear after
            // the grid script.
            var html = Html().C1().Scripts().TransposedMultiRow().ToHtmlString();
            var grid = html.IndexOf("/* C1.Web.Mvc.Client.Grid */");
            var multiRow = html.IndexOf("/* C1.Web.Mvc.TransposedMultiRow.ClientRelease.Wijmo.controls.wijmo.grid.transposedmultirow */");
            Assert.True(grid >= 0 && multiRow > grid, html);
        }
    }
}
