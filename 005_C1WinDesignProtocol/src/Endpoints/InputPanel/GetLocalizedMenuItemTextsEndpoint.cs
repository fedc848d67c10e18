/*
 * Registers the input panel editor endpoint for localized menu texts. It binds the name
 * EndpointNames.InputPanel.Editors.GetLocalizedMenuItemTexts to the request and response types of
 * the InputPanel namespace and rebuilds each from incoming pipe data.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using C1.Win.Design;
using C1.Win.Design.Protocol;
using C1.Win.Design.Protocol.Endpoints;
using C1.Win.Design.Protocol.Endpoints.InputPanel;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;

namespace C1.Win.Design.Protocol.Endpoints.InputPanel
{
    /// <summary>
    /// Shared makes the composition container reuse a single instance, and ExportEndpoint publishes
    /// the class for endpoint discovery.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    internal class GetLocalizedMenuItemTextsEndpoint : Endpoint<GetLocalizedMenuItemTextsRequest, GetLocalizedMenuItemTextsResponse>
    {
        /// <summary>
        /// The name must equal the string used by the caller of this endpoint, or the request is
        /// not routed here.
        /// </summary>
        public override string Name => EndpointNames.InputPanel.Editors.GetLocalizedMenuItemTexts;

        /// <summary>
        /// Each factory returns the InputPanel variant. The Ribbon namespace has same-named types
        /// with different keys, so a wrong using would change the wire format.
        /// </summary>
        protected override GetLocalizedMenuItemTextsRequest CreateRequest(IDataPipeReader reader)
        {
            return new GetLocalizedMenuItemTextsRequest(reader);
        }

        protected override GetLocalizedMenuItemTextsResponse CreateResponse(IDataPipeReader reader)
        {
            return new GetLocalizedMenuItemTextsResponse(reader);
        }
    }
}
