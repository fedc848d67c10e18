/*
 * Registers the input panel's SaveXml notification under
 * NotificationNames.InputPanel.Actions.SaveXml as a shared export. It turns incoming pipe data
 * into a SaveXmlData payload.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using C1.Win.Design;
using C1.Win.Design.Protocol;
using C1.Win.Design.Protocol.Notifications;
using C1.Win.Design.Protocol.Notifications.InputPanel;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;

namespace C1.Win.Design.Protocol.Notifications.InputPanel
{
    [Shared]
    [ExportNotification]
    internal class SaveXmlNotification : Notification<SaveXmlData>
    {
        public override string Name => NotificationNames.InputPanel.Actions.SaveXml;

        /// <summary>
        /// Returns the payload type named in the base class argument, built straight from the
        /// reader.
        /// </summary>
        protected override SaveXmlData CreateNotificationData(IDataPipeReader reader)
        {
            return new SaveXmlData(reader);
        }
    }
}
