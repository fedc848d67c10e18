/*
 * Registers the input panel's LoadXml notification under
 * NotificationNames.InputPanel.Actions.LoadXml as a single shared export. It rebuilds its
 * LoadXmlData payload from incoming pipe data.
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
    internal class LoadXmlNotification : Notification<LoadXmlData>
    {
        public override string Name => NotificationNames.InputPanel.Actions.LoadXml;

        /// <summary>
        /// The factory's type has to match the generic argument, or the payload is read with the
        /// wrong keys.
        /// </summary>
        protected override LoadXmlData CreateNotificationData(IDataPipeReader reader)
        {
            return new LoadXmlData(reader);
        }
    }
}
