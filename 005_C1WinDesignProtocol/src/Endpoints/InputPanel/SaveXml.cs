/*
 * Wires the input panel's SaveXml operation to the design protocol in the same way as LoadXml. The
 * exported endpoint registers under EndpointNames.InputPanel.Designers.SaveXml and rebuilds its
 * messages from pipe data. SaveXmlRequest and SaveXmlResponse add nothing to FileDialogRequest and
 * FileDialogResponse, so they carry the component, file name and dialog result, and an empty
 * reply.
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
    /// <summary>
    /// One shared instance is exported; the container discovers it through ExportEndpoint.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class SaveXmlEndpoint : Endpoint<SaveXmlRequest, SaveXmlResponse>
    {
        public override string Name => EndpointNames.InputPanel.Designers.SaveXml;

        protected override SaveXmlRequest CreateRequest(IDataPipeReader reader)
        {
            return new SaveXmlRequest(reader);
        }

        protected override SaveXmlResponse CreateResponse(IDataPipeReader reader)
        {
            return new SaveXmlResponse(reader);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SaveXmlRequest : FileDialogRequest
    {
        /// <summary>
        /// A default-built request sends no FileName key, because the base type skips empty names.
        /// </summary>
        public SaveXmlRequest() { }

        /// <summary>
        /// The save path and dialog outcome go straight to the base type, which writes the outcome
        /// as its int value.
        /// </summary>
        public SaveXmlRequest(object component, string fileName, DialogResult dialogResult) : base(component, fileName, dialogResult)
        {
        }

        public SaveXmlRequest(IDataPipeReader reader)
            : base(reader)
        {
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SaveXmlResponse : FileDialogResponse
    {
        public SaveXmlResponse() {}

        /// <summary>
        /// The base response has no fields, so this constructor only lets CreateResponse rebuild
        /// it.
        /// </summary>
        public SaveXmlResponse(IDataPipeReader reader)
            : base(reader)
        {
        }
    }
}
