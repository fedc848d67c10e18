using System.ComponentModel;
using C1.Win.Design.Protocol.Notifications;

namespace C1.Win.Design.Protocol.Services.Generic
{
    /// <summary>
    /// The actions of the component designers that the client carries out; "C1ComponentDesignerActions/Action"
    /// is the name of the notification that asks for each.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class C1ComponentDesignerActions
    {
        /// <summary>
        /// Shows the about box with the product name and version.
        /// </summary>
        public const string ShowAboutBox = NotificationNames.Generic.Actions.ShowAboutBox;
    }
}
