/*
 * Maps each designer action notification to its string name, grouped by control. Every value has
 * the form "owner/action", with owners ending in "Actions". This keeps each name apart from the
 * same-named endpoint in EndpointNames. Notification classes return these constants from Name, so
 * a changed value changes their registration key.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.Design.Protocol.Notifications
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class NotificationNames
    {
    public static class Generic
    {
        public static class Actions
        {
            /// <summary>
            /// A generic action; it is used by ShowAboutBoxNotification rather than by any single
            /// control's designer.
            /// </summary>
            public const string ShowAboutBox = "C1ComponentDesignerActions/ShowAboutBox";
        }
    }

    public static class InputPanel
    {   
        public static class Actions
        {
            /// <summary>
            /// These input panel action names mirror the EndpointNames designer entries but carry
            /// the "C1InputPanelDesignerActions/" prefix instead.
            /// </summary>
            public const string NewItem = "C1InputPanelDesignerActions/NewItem";
            public const string EditItems = "C1InputPanelDesignerActions/EditItems";
            public const string CheckAccelerators = "C1InputPanelDesignerActions/CheckAccelerators";
            public const string ClearAll = "C1InputPanelDesignerActions/ClearAll";
            public const string LoadXml = "C1InputPanelDesignerActions/LoadXml";
            public const string SaveXml = "C1InputPanelDesignerActions/SaveXml";
        }
    }

    public static class Ribbon
    {
        public static class Actions
        {
            /// <summary>
            /// Used by the ribbon template Load and Save notification classes.
            /// </summary>
            public const string LoadRibbonTemplate = "C1RibbonDesignerActions/LoadRibbonTemplate";
            public const string SaveRibbonTemplate = "C1RibbonDesignerActions/SaveRibbonTemplate";
        }
    }
    }
}
