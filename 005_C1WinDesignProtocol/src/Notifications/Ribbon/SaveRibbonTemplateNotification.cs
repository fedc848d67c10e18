/*
 * Registers the ribbon designer's SaveRibbonTemplate notification under
 * NotificationNames.Ribbon.Actions.SaveRibbonTemplate as a shared export. It turns incoming pipe
 * data into SaveRibbonTemplateData.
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
    internal class SaveRibbonTemplateNotification : Notification<SaveRibbonTemplateData>
    {
        public override string Name => NotificationNames.Ribbon.Actions.SaveRibbonTemplate;

        /// <summary>
        /// Constructs the payload straight from the reader; the data type decides which keys are
        /// read.
        /// </summary>
        protected override SaveRibbonTemplateData CreateNotificationData(IDataPipeReader reader)
        {
            return new SaveRibbonTemplateData(reader);
        }
    }
}
