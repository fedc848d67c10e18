/*
 * Answers the collection editor's menu-text request with the localised Reset and Description
 * strings, in that order. The request's contents are not read, and one shared handler instance
 * serves every call.
 */
using C1.Win.Design.Protocol.Endpoints.InputPanel;
using C1.Win.InputPanel.Localization;
using System.Composition;
using WinFormsSurface.Requests;

namespace C1.Win.InputPanel.Design.Server.Endpoints
{
    [Shared]
    [ExportRequestHandler("InputPanelCollectionEditor/GetLocalizedMenuItemTexts")]
    internal class GetLocalizedMenuItemTextsRequestHandler : RequestHandler<GetLocalizedMenuItemTextsRequest, GetLocalizedMenuItemTextsResponse>
    {
        public override GetLocalizedMenuItemTextsResponse HandleRequest(GetLocalizedMenuItemTextsRequest request)
        {
            return new GetLocalizedMenuItemTextsResponse(DesignStrings.Misc.Reset, DesignStrings.Misc.Description);
        }
    }
}
