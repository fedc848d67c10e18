/*
 * Wires the ribbon designer's SaveRibbonTemplate operation to the design protocol, mirroring
 * LoadRibbonTemplate. The exported endpoint registers under
 * EndpointNames.Ribbon.Designers.SaveRibbonTemplate and rebuilds messages from the pipe.
 * SaveRibbonTemplateRequest and SaveRibbonTemplateResponse add no members, so their serialized
 * form is that of FileDialogRequest and FileDialogResponse.
 */
using System.ComponentModel;
using System.Composition;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Extensibility;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System.Windows.Forms;
using C1.Win.Design.Protocol.Endpoints.Generic;

namespace C1.Win.Design.Protocol.Endpoints.Ribbon
{
    [Shared]
    [ExportEndpoint]
    public class SaveRibbonTemplateEndpoint : Endpoint<SaveRibbonTemplateRequest, SaveRibbonTemplateResponse>
    {
        /// <summary>
        /// Clients must send to exactly this name for the request to reach this endpoint.
        /// </summary>
        public override string Name => EndpointNames.Ribbon.Designers.SaveRibbonTemplate;

        protected override SaveRibbonTemplateRequest CreateRequest(IDataPipeReader reader)
        {
            return new SaveRibbonTemplateRequest(reader);
        }

        protected override SaveRibbonTemplateResponse CreateResponse(IDataPipeReader reader)
        {
            return new SaveRibbonTemplateResponse(reader);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SaveRibbonTemplateRequest : FileDialogRequest
    {
        public SaveRibbonTemplateRequest() { }

        /// <summary>
        /// Passing a null or empty fileName means no FileName key is written, which the receiver
        /// sees as a default value.
        /// </summary>
        public SaveRibbonTemplateRequest(object component, string fileName, DialogResult dialogResult) : base(component, fileName, dialogResult)
        {
        }

        public SaveRibbonTemplateRequest(IDataPipeReader reader)
            : base(reader)
        {
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SaveRibbonTemplateResponse : FileDialogResponse
    {
        public SaveRibbonTemplateResponse() {}

        /// <summary>
        /// Only lets CreateResponse build the empty reply from the pipe.
        /// </summary>
        public SaveRibbonTemplateResponse(IDataPipeReader reader)
            : base(reader)
        {
        }
    }
}
