/*
 * Registers the ribbon designer's LoadRibbonTemplate notification under
 * NotificationNames.Ribbon.Actions.LoadRibbonTemplate as a shared export. It builds its
 * LoadRibbonTemplateData payload from pipe data.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using C1.Win.Design;
using C1.Win.Design.Protocol;
using C1.Win.Design.Protocol.Notifications;
using C1.Win.Design.Protocol.Notifications.Ribbon;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;

namespace C1.Win.Design.Protocol.Notifications.Ribbon
{
    [Shared]
    [ExportNotification]
    internal class LoadRibbonTemplateNotification : Notification<LoadRibbonTemplateData>
    {
        public override string Name => NotificationNames.Ribbon.Actions.LoadRibbonTemplate;


        /// <summary>
        /// The returned type must match the generic argument of Notification so that the payload is
        /// decoded with the expected keys.
        /// </summary>
        protected override LoadRibbonTemplateData CreateNotificationData(IDataPipeReader reader)
        {
            return new LoadRibbonTemplateData(reader);
        }
    }
}
