/*
 * Wires the input panel's LoadXml operation to the design protocol. The exported endpoint
 * registers under EndpointNames.InputPanel.Designers.LoadXml and rebuilds its request and response
 * from the pipe. LoadXmlRequest and LoadXmlResponse only pass their constructors through to
 * FileDialogRequest and FileDialogResponse, so their wire format is exactly that of the generic
 * file-dialog types.
 */
using System.ComponentModel;
using System.Composition;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Extensibility;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System.Windows.Forms;
using C1.Win.Design.Protocol.Endpoints.Generic;

namespace C1.Win.Design.Protocol.Endpoints.InputPanel 
{
    [Shared]
    [ExportEndpoint]
    public class LoadXmlEndpoint : Endpoint<LoadXmlRequest, LoadXmlResponse>
    {
        /// <summary>
        /// The designer prefix in this name differs from the LoadXml notification's name, so the
        /// two registrations do not clash.
        /// </summary>
        public override string Name => EndpointNames.InputPanel.Designers.LoadXml;

        protected override LoadXmlRequest CreateRequest(IDataPipeReader reader)
        {
            return new LoadXmlRequest(reader);
        }

        protected override LoadXmlResponse CreateResponse(IDataPipeReader reader)
        {
            return new LoadXmlResponse(reader);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LoadXmlRequest : FileDialogRequest
    {
        /// <summary>
        /// Leaves Component and FileName null and DialogResult at 0, which is DialogResult.None.
        /// </summary>
        public LoadXmlRequest() { }

        /// <summary>
        /// The caller supplies the component, the chosen path and how the dialog closed; all three
        /// are serialized by the base class.
        /// </summary>
        public LoadXmlRequest(object component, string fileName, DialogResult dialogResult)
            : base(component, fileName, dialogResult)
        {
        }

        public LoadXmlRequest(IDataPipeReader reader)
            : base(reader)
        {
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LoadXmlResponse : FileDialogResponse    
    {
        public LoadXmlResponse() {}

        /// <summary>
        /// Needed so CreateResponse can build the response from pipe data; the base reads no
        /// fields.
        /// </summary>
        public LoadXmlResponse(IDataPipeReader reader)
            : base(reader)
        {
        }
    }
}
