using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

namespace CrystalReportImporter.Tests
{
    public class ImporterTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own fresh temporary
        /// directory, which Dispose deletes with its contents.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(_dir, true);
            // Main reports through the process-wide exit code, so a nonzero value left here would
            // become the exit code of the test run itself.
            Environment.ExitCode = 0;
        }

        private static int Run(params string[] args)
        {
            // Cleared first so a value left by an earlier call cannot pass for this call's result.
            Environment.ExitCode = 0;
            var program = typeof(ReportDesignerApp.Util.CrystalFilter).Assembly.GetType("CrystalReportImporter.Program");
            // Main is static and non-public, so it is reached by reflection; an exception thrown
            // inside it arrives wrapped in a TargetInvocationException.
            program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
            return Environment.ExitCode;
        }

        private string WriteReport()
        {
            var path = Path.Combine(_dir, "orders.rpt");
            File.WriteAllText(path,
                "<Report><Database><Table name='Orders' location='dbo.Orders' /></Database>" +
                "<Section name='PageHeader1' kind='PageHeader' height='400'><Text name='Title' left='10' top='20' width='3000' height='300'>Orders</Text></Section>" +
                "<Section name='Detail1' kind='Detail' height='300'><Field name='OrderId' left='0' top='0' width='1000' height='300' source='{Orders.OrderId}' /></Section>" +
                "</Report>");
            return path;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ImportWritesTheDefinitionUnderTheGivenName(bool ras)
        {
            var output = Path.Combine(_dir, "out.xml");
            // With /RAS the switch sits second, moving the output path and the report name one
            // place along.
            var args = ras ? new[] { WriteReport(), "/RAS", output, "OrderList" } : new[] { WriteReport(), output, "OrderList" };

            Assert.Equal(0, Run(args));

            var report = XDocument.Load(output).Root.Element("Report");
            Assert.Equal("OrderList", (string)report.Element("Name"));
            Assert.Equal("dbo.Orders", (string)report.Element("DataSource").Element("RecordSource"));
            Assert.Equal(new[] { "PageHeader", "Detail" }, report.Element("Sections").Elements("Section").Select(s => (string)s.Element("Type")));
            var fields = report.Element("Fields").Elements("Field").ToList();
            Assert.Equal("Orders", (string)fields[0].Element("Text"));
            Assert.Equal("Orders.OrderId", (string)fields[1].Element("Text"));
            // A field whose source is a {Table.Field} reference comes out without its braces and
            // with Calculated set to -1.
            Assert.Equal("-1", (string)fields[1].Element("Calculated"));
        }

        [Theory]
        [InlineData()]
        [InlineData("a", "b")]
        [InlineData("a", "b", "c", "d")]
        [InlineData("/RAS", "a", "b")]
        public void AnyOtherArgumentCountExitsWithOne(params string[] args)
        {
            // Three arguments with /RAS among them are refused as well.
            Assert.Equal(1, Run(args));
        }

        [Fact]
        public void AFailingImportExitsWithTwo()
        {
            Assert.Equal(2, Run(Path.Combine(_dir, "missing.rpt"), Path.Combine(_dir, "out.xml"), "R"));
            // A failed import must leave no output file behind.
            Assert.False(File.Exists(Path.Combine(_dir, "out.xml")));
        }
    }
}
