/*
 * Carries a file dialog's filter and title as notification data. Each string is written under its
 * own key only when non-empty and is read back with a default when absent. Any notification that
 * uses this type sends at most these two values.
 */
using System.ComponentModel;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Extensibility;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol;

namespace C1.Win.Design.Protocol.Notifications.Generic
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FileDialogData : Microsoft.DotNet.DesignTools.Protocol.Notifications.NotificationData
    {
        public FileDialogData() {}

        /// <summary>
        /// Both values are only stored here; they reach the pipe when the base type serializes the
        /// object.
        /// </summary>
        public FileDialogData(string filter, string title)
        {
            Filter = filter;
            Title = title;
        }

        /// <summary>
        /// Rebuilds the data from an incoming notification through the base type.
        /// </summary>
        public FileDialogData(IDataPipeReader reader)
            : base(reader)
        {
        }

        public string Filter { get; set; }

        public string Title { get; set; }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            Filter = reader.ReadStringOrDefault("Filter");
            Title = reader.ReadStringOrDefault("Title");
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            // A null or empty filter or title is not sent, so the receiver gets the reader's
            // default for that key.
            if (!string.IsNullOrEmpty(Filter))
            {
                writer.Write("Filter", Filter);
            }
            if (!string.IsNullOrEmpty(Title))
            {
                writer.Write("Title", Title);
            }
        }
    }
}
