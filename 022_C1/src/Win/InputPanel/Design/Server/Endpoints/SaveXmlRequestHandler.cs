/*
 * Completes the designer's SaveXml round trip. It finds the request component's designer, casts it
 * to C1InputPanelDesigner and passes on the file name and dialog result, then replies with an
 * empty response.
 */
using C1.Win.Design.Protocol.Endpoints.InputPanel;
using System.Composition;
using WinFormsSurface.Requests;

namespace C1.Win.InputPanel.Design.Server.Endpoints
{
    [Shared]
    [ExportRequestHandler("C1InputPanelDesigner/SaveXml")]
    internal class SaveXmlRequestHandler : RequestHandler<SaveXmlRequest, SaveXmlResponse>
    {
        public override SaveXmlResponse HandleRequest(SaveXmlRequest request)
        {
            var inputPanel = request.Component as C1InputPanel;
            var designer = (C1InputPanelDesigner)GetDesigner(inputPanel);
            designer.SaveXml(request.FileName, request.DialogResult);
            return new SaveXmlResponse();
        }
    }
}
