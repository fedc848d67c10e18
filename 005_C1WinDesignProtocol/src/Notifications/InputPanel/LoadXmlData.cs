using System.ComponentModel;
using C1.Win.Design.Protocol.Notifications.Generic;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe.Primitives;
using Microsoft.DotNet.DesignTools.Protocol.Values.Primitives;

namespace C1.Win.Design.Protocol.Notifications.InputPanel
{
    /// <summary>
    /// Represents settings for opening XML file (*.xml).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LoadXmlData : FileDialogData
    {
        /// <summary>
        /// Initializes new instance of the LoadXmlData
        /// </summary>
        public LoadXmlData() : base()
        {
        }

        /// <summary>
        /// Initializes new instance of the LoadXmlData
        /// </summary>
        /// <param name="filter">The filter of showing files</param>
        /// <param name="title">The dialog title</param>
        public LoadXmlData(string filter, string title) : base(filter, title)
        {
        }

        /// <summary>
        /// Initializes new instance of the LoadXmlData
        /// </summary>
        /// <param name="reader">The data reader</param>
        public LoadXmlData(IDataPipeReader reader) : base(reader)
        {
        }
    }
}
