/*
 * Defines the payloads for fetching the input panel collection editor's localized menu texts. The
 * request has no fields. The response carries two strings, the reset and description menu item
 * texts, each stored under its own key. The endpoint registered under
 * EndpointNames.InputPanel.Editors.GetLocalizedMenuItemTexts uses the reader constructors here to
 * rebuild both messages from pipe data.
 */
using System.ComponentModel;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Extensibility;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;

namespace C1.Win.Design.Protocol.Endpoints.InputPanel
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GetLocalizedMenuItemTextsRequest : Request
    {
        public GetLocalizedMenuItemTextsRequest() { }

        public GetLocalizedMenuItemTextsRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// The request is identified by its endpoint name alone, so there are no properties to read
        /// or write.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GetLocalizedMenuItemTextsResponse : Response
    {
        public GetLocalizedMenuItemTextsResponse() { }

        /// <summary>
        /// The parameter resetValueMenuItemText fills ResetMenuItemText, whose pipe key is
        /// "ResetMenuItemText". The Ribbon response uses the key "ResetValueMenuItemText" instead,
        /// so these same-named types are not interchangeable.
        /// </summary>
        public GetLocalizedMenuItemTextsResponse(string resetValueMenuItemText, string descriptionMenuItemText)
        {
            ResetMenuItemText = resetValueMenuItemText;
            DescriptionMenuItemText = descriptionMenuItemText;
        }

        public GetLocalizedMenuItemTextsResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        public string ResetMenuItemText { get; set; }

        public string DescriptionMenuItemText { get; set; }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Reading by key with a default tolerates a text the sender skipped because it was
            // null or empty.
            ResetMenuItemText = reader.ReadStringOrDefault("ResetMenuItemText");
            DescriptionMenuItemText = reader.ReadStringOrDefault("DescriptionMenuItemText");
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {   
            // Each text is written only when it is non-empty. For example, if only the reset text
            // is set, the description key is absent and the reader falls back to its default.
            if (!string.IsNullOrEmpty(ResetMenuItemText))
            {
                writer.Write("ResetMenuItemText", ResetMenuItemText);
            }
            if (!string.IsNullOrEmpty(DescriptionMenuItemText))
            {
                writer.Write("DescriptionMenuItemText", DescriptionMenuItemText);
            }
        }
    }
}
