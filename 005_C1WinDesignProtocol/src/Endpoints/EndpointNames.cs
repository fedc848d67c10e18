/*
 * Maps each designer or editor operation to the string name an endpoint reports through its Name
 * property, grouped by control and then by designer or editor. Each value has the form
 * "owner/operation". The endpoint classes return these constants, so changing a value changes the
 * key under which that endpoint is registered and looked up.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.Design.Protocol.Endpoints
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class EndpointNames
    {
    public static class InputPanel
    {
        public static class Designers
        {
            /// <summary>
            /// Designer names share the "C1InputPanelDesigner/" prefix, while the NotificationNames
            /// values use "C1InputPanelDesignerActions/", so an endpoint and a notification with
            /// the same operation name still get distinct keys.
            /// </summary>
            public const string NewItem = "C1InputPanelDesigner/NewItem";
            public const string EditItems = "C1InputPanelDesigner/EditItems";
            public const string CheckAccelerators = "C1InputPanelDesigner/CheckAccelerators";
            public const string ClearAll = "C1InputPanelDesigner/ClearAll";
            public const string LoadXml = "C1InputPanelDesigner/LoadXml";
            public const string SaveXml = "C1InputPanelDesigner/SaveXml";
        }

        public static class Editors
        {
            /// <summary>
            /// Editor entries take the collection editor's name as prefix rather than the
            /// designer's.
            /// </summary>
            public const string GetLocalizedMenuItemTexts = "InputPanelCollectionEditor/GetLocalizedMenuItemTexts";
        }
    }

    public static class Ribbon
    {
        public static class Designers
        {
            /// <summary>
            /// The ribbon designer operations follow the same prefix rule, here
            /// "C1RibbonDesigner/".
            /// </summary>
            public const string LoadRibbonTemplate = "C1RibbonDesigner/LoadRibbonTemplate";
            public const string SaveRibbonTemplate = "C1RibbonDesigner/SaveRibbonTemplate";
        }

        public static class Editors
        {
            public const string GetLocalizedMenuItemTexts = "RibbonBaseCollectionEditor/GetLocalizedMenuItemTexts";
        }
    }
    }
}
