/*
 * Carries a product name and version for an about box as notification data. It also registers the
 * notification that delivers this data under NotificationNames.Generic.Actions.ShowAboutBox. The
 * notification rebuilds ShowAboutBoxData from pipe data through its reader constructor. Each
 * string is sent only when non-empty.
 */
using System.ComponentModel;
using System.Composition;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Extensibility;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System;
using Microsoft.DotNet.DesignTools.Protocol;

namespace C1.Win.Design.Protocol.Notifications.Generic
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ShowAboutBoxData : Microsoft.DotNet.DesignTools.Protocol.Notifications.NotificationData
    {
        public ShowAboutBoxData() {}

        /// <summary>
        /// Sets the two strings in the order product name, then version; both are plain strings, so
        /// swapped arguments go unnoticed.
        /// </summary>
        public ShowAboutBoxData(string productName, string version)
        {
            ProductName = productName;
            Version = version;
        }

        public ShowAboutBoxData(IDataPipeReader reader)
            : base(reader)
        {
        }

        public string ProductName { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// Reads each key independently, so a missing product name does not stop the version from
        /// being read.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ProductName = reader.ReadStringOrDefault("ProductName");
            Version = reader.ReadStringOrDefault("Version");
        }

        /// <summary>
        /// Empty values are skipped. For example, ProductName set and Version empty sends only the
        /// "ProductName" key.
        /// </summary>
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            if (!string.IsNullOrEmpty(ProductName))
            {
                writer.Write("ProductName", ProductName);
            }
            if (!string.IsNullOrEmpty(Version))
            {
                writer.Write("Version", Version);
            }
        }
    }

    /// <summary>
    /// The class is exported as a single shared instance; its Name must match the string senders
    /// use for this notification.
    /// </summary>
    [Shared]
    [ExportNotification]
    internal class ShowAboutBoxNotification : Notification<ShowAboutBoxData>
    {
        public override string Name => NotificationNames.Generic.Actions.ShowAboutBox;

        protected override ShowAboutBoxData CreateNotificationData(IDataPipeReader reader)
        {
            return new ShowAboutBoxData(reader);
        }
    }
}
