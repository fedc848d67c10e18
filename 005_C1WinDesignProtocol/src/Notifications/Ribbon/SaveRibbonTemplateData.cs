using System.ComponentModel;
using C1.Win.Design.Protocol.Notifications.Generic;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe.Primitives;
using Microsoft.DotNet.DesignTools.Protocol.Values.Primitives;

namespace C1.Win.Design.Protocol.Notifications.Ribbon
{
    /// <summary>
    /// Represents settings for saving ribbon templates (*.c1ribbontemplate).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SaveRibbonTemplateData : FileDialogData
    {
        /// <summary>
        /// Initializes new instance of the SaveRibbonTemplateData
        /// </summary>
        public SaveRibbonTemplateData() : base()
        {
        }

        /// <summary>
        /// Initializes new instance of the SaveRibbonTemplateData
        /// </summary>
        /// <param name="filter">The filter of showing files</param>
        /// <param name="title">The dialog title</param>
        public SaveRibbonTemplateData(string filter, string title) : base(filter, title)
        {
        }

        /// <summary>
        /// Initializes new instance of the SaveRibbonTemplateData
        /// </summary>
        /// <param name="reader">The data reader</param>
        public SaveRibbonTemplateData(IDataPipeReader reader) : base(reader)
        {
        }
    }
}
