using System.Linq;
using System.Windows.Forms;
using C1.Win.Design.Protocol.Endpoints;
using C1.Win.Design.Protocol.Endpoints.InputPanel;
using C1.Win.Design.Protocol.Notifications;
using C1.Win.Design.Protocol.Notifications.Generic;
using C1.Win.Design.Protocol.Notifications.InputPanel;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Extensibility;
using Xunit;
using Ribbon = C1.Win.Design.Protocol.Endpoints.Ribbon;

namespace C1.Win.Design.Protocol.Tests
{
    public class ProtocolTests
    {
        /// <summary>
        /// One catalog of the protocol assembly's exports is shared by every test.
        /// </summary>
        private static readonly ExportCatalog Catalog = new ExportCatalog(typeof(EndpointNames).Assembly);

        [Fact]
        public void EveryMessageIsExportedUnderItsRoutingName()
        {
            // Both sides are sorted, so export order does not matter. Any export missing from the
            // list, or any extra one, fails the test.
            Assert.Equal(new[]
                {
                    EndpointNames.InputPanel.Designers.LoadXml, EndpointNames.InputPanel.Designers.SaveXml,
                    EndpointNames.InputPanel.Editors.GetLocalizedMenuItemTexts,
                    EndpointNames.Ribbon.Designers.LoadRibbonTemplate, EndpointNames.Ribbon.Designers.SaveRibbonTemplate,
                    EndpointNames.Ribbon.Editors.GetLocalizedMenuItemTexts,
                }.OrderBy(n => n), Catalog.Endpoints.Keys.OrderBy(n => n));
            Assert.Equal(new[]
                {
                    NotificationNames.Generic.Actions.ShowAboutBox,
                    NotificationNames.InputPanel.Actions.LoadXml, NotificationNames.InputPanel.Actions.SaveXml,
                    NotificationNames.Ribbon.Actions.LoadRibbonTemplate, NotificationNames.Ribbon.Actions.SaveRibbonTemplate,
                }.OrderBy(n => n), Catalog.Notifications.Keys.OrderBy(n => n));
        }

        [Fact]
        public void AboutBoxDataCrossesThePipeAndEmptyFieldsComeBackAsDefaults()
        {
            var about = Catalog.Notifications[NotificationNames.Generic.Actions.ShowAboutBox];

            // Each message is sent through the pipe and read back as a new message.
            var data = (ShowAboutBoxData)PipeTransport.Send(about, new ShowAboutBoxData("FlexGrid for WinForms", "4.5.20203.468"));
            Assert.Equal("FlexGrid for WinForms", data.ProductName);
            Assert.Equal("4.5.20203.468", data.Version);

            // An empty string comes back as null, not as "".
            data = (ShowAboutBoxData)PipeTransport.Send(about, new ShowAboutBoxData("Grid", ""));
            Assert.Equal("Grid", data.ProductName);
            Assert.Null(data.Version);
        }

        [Fact]
        public void FileDialogMessagesCarryTheComponentFileAndDialogResult()
        {
            var component = new object();
            var load = Catalog.Endpoints[EndpointNames.InputPanel.Designers.LoadXml];

            // The component comes back as the same instance, not a copy.
            var request = (LoadXmlRequest)PipeTransport.Send(load, new LoadXmlRequest(component, "/tmp/panel.xml", DialogResult.OK));
            Assert.Same(component, request.Component);
            Assert.Equal("/tmp/panel.xml", request.FileName);
            Assert.Equal(DialogResult.OK, request.DialogResult);

            // A null component stays null, an empty file name comes back null, and the dialog
            // result is kept.
            request = (LoadXmlRequest)PipeTransport.Send(load, new LoadXmlRequest(null, "", DialogResult.Cancel));
            Assert.Null(request.Component);
            Assert.Null(request.FileName);
            Assert.Equal(DialogResult.Cancel, request.DialogResult);

            var notice = (LoadXmlData)PipeTransport.Send(Catalog.Notifications[NotificationNames.InputPanel.Actions.LoadXml],
                new LoadXmlData("XML files (*.xml)|*.xml", "Load"));
            Assert.Equal("XML files (*.xml)|*.xml", notice.Filter);
            Assert.Equal("Load", notice.Title);
        }

        [Fact]
        public void LocalizedMenuTextsComeBackFromTheEditorsEndpoint()
        {
            var endpoint = Catalog.Endpoints[EndpointNames.Ribbon.Editors.GetLocalizedMenuItemTexts];

            // The response goes through the editors endpoint, and its empty alphabetic text comes
            // back null.
            var response = (Ribbon.GetLocalizedMenuItemTextsResponse)PipeTransport.Send(endpoint,
                new Ribbon.GetLocalizedMenuItemTextsResponse("Categorized", "", "Reset", "Description"));

            Assert.Equal("Categorized", response.CategorizedMenuItemText);
            Assert.Null(response.AlphabeticMenuItemText);
            Assert.Equal("Reset", response.ResetValueMenuItemText);
            Assert.Equal("Description", response.DescriptionMenuItemText);
            // A request without fields also crosses and keeps its type.
            Assert.IsType<Ribbon.GetLocalizedMenuItemTextsRequest>(PipeTransport.Send(endpoint, new Ribbon.GetLocalizedMenuItemTextsRequest()));
        }
    }
}
