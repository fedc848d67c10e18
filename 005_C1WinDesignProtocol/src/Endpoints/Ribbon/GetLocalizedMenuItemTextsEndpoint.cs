/*
 * Registers the ribbon editor endpoint for localized menu texts. It binds
 * EndpointNames.Ribbon.Editors.GetLocalizedMenuItemTexts to the Ribbon namespace request and
 * response types, which carry four texts, and rebuilds each from pipe data.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using C1.Win.Design;
using C1.Win.Design.Protocol;
using C1.Win.Design.Protocol.Endpoints;
using C1.Win.Design.Protocol.Endpoints.Ribbon;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;

namespace C1.Win.Design.Protocol.Endpoints.Ribbon
{
    /// <summary>
    /// Composition shares one instance of this endpoint; ExportEndpoint makes it discoverable.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    internal class GetLocalizedMenuItemTextsEndpoint : Endpoint<GetLocalizedMenuItemTextsRequest, GetLocalizedMenuItemTextsResponse>
    {
        public override string Name => EndpointNames.Ribbon.Editors.GetLocalizedMenuItemTexts;

        /// <summary>
        /// These must be the Ribbon types; the InputPanel types of the same name read different
        /// keys.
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
