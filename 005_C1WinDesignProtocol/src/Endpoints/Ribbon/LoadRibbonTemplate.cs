/*
 * Wires the ribbon designer's LoadRibbonTemplate operation to the design protocol. The exported
 * endpoint registers under EndpointNames.Ribbon.Designers.LoadRibbonTemplate and builds its
 * request and response from pipe data. Both message types only forward constructors to the generic
 * file-dialog request and response, so they send the component, file name and dialog result, and
 * an empty reply.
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
    public class LoadRibbonTemplateEndpoint : Endpoint<LoadRibbonTemplateRequest, LoadRibbonTemplateResponse>
    {
        /// <summary>
        /// Uses the "C1RibbonDesigner/" name; the matching notification is registered under a
        /// different "C1RibbonDesignerActions/" name.
        /// </summary>
        public override string Name => EndpointNames.Ribbon.Designers.LoadRibbonTemplate;

        protected override LoadRibbonTemplateRequest CreateRequest(IDataPipeReader reader)
        {
            return new LoadRibbonTemplateRequest(reader);
        }

        protected override LoadRibbonTemplateResponse CreateResponse(IDataPipeReader reader)
        {
            return new LoadRibbonTemplateResponse(reader);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LoadRibbonTemplateRequest : FileDialogRequest
    {
        /// <summary>
        /// Default construction leaves DialogResult at None and the other properties null.
        /// </summary>
        public LoadRibbonTemplateRequest() { }

        /// <summary>
        /// The values are stored by the base type, which serializes the dialog result as an int and
        /// omits an empty file name.
        /// </summary>
        public LoadRibbonTemplateRequest(object component, string fileName, DialogResult dialogResult)
            : base(component, fileName, dialogResult)
        {
        }

        public LoadRibbonTemplateRequest(IDataPipeReader reader)
            : base(reader)
        {
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LoadRibbonTemplateResponse : FileDialogResponse    
    {
        public LoadRibbonTemplateResponse() {}

        /// <summary>
        /// The reply has no fields; this constructor exists for CreateResponse.
        /// </summary>
        public LoadRibbonTemplateResponse(IDataPipeReader reader)
            : base(reader)
        {
        }
    }
}
