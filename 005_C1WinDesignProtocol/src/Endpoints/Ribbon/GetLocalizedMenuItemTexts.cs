/*
 * Defines the payloads for fetching the ribbon collection editor's localized menu texts. The
 * request has no fields. The response carries four strings: the categorized, alphabetic, reset
 * value and description menu item texts, each written and read under a key equal to its property
 * name. The ribbon endpoint uses the reader constructors here to rebuild both messages. These
 * types share their names with the InputPanel versions but not their fields or keys, so the
 * namespace decides the wire format.
 */
using System.ComponentModel;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Extensibility;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;

namespace C1.Win.Design.Protocol.Endpoints.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GetLocalizedMenuItemTextsRequest : Request
    {
        /// <summary>
        /// No properties are sent; the endpoint name alone identifies what is asked for.
        /// </summary>
        public GetLocalizedMenuItemTextsRequest() { }

        public GetLocalizedMenuItemTextsRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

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
        /// Arguments map to properties in declared order: categorized, alphabetic, reset value,
        /// then description. Swapping two arguments silently swaps the texts, since all four are
        /// strings.
        /// </summary>
        public GetLocalizedMenuItemTextsResponse(string categorizedMenuItemText, string alphabeticMenuItemText, string resetValueMenuItemText, string descriptionMenuItemText)
        {
            CategorizedMenuItemText = categorizedMenuItemText;
            AlphabeticMenuItemText = alphabeticMenuItemText;
            ResetValueMenuItemText = resetValueMenuItemText;
            DescriptionMenuItemText = descriptionMenuItemText;
        }

        public GetLocalizedMenuItemTextsResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// The categorized and alphabetic texts exist only in this ribbon variant; the InputPanel
        /// response carries just the reset and description texts.
        /// </summary>
        public string CategorizedMenuItemText { get; set; }

        public string AlphabeticMenuItemText { get; set; }

        public string ResetValueMenuItemText { get; set; }

        public string DescriptionMenuItemText { get; set; }

        /// <summary>
        /// Each key is looked up independently, so a text the sender skipped falls back to the
        /// reader's default without affecting the others.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            CategorizedMenuItemText = reader.ReadStringOrDefault("CategorizedMenuItemText");
            AlphabeticMenuItemText = reader.ReadStringOrDefault("AlphabeticMenuItemText");
            ResetValueMenuItemText = reader.ReadStringOrDefault("ResetValueMenuItemText");
            DescriptionMenuItemText = reader.ReadStringOrDefault("DescriptionMenuItemText");
        }

        /// <summary>
        /// Only non-empty texts are written. For example, with just AlphabeticMenuItemText set, one
        /// key goes over the pipe and the other three read back as defaults.
        /// </summary>
        protected override void WriteProperties(IDataPipeWriter writer)
        {   
            if (!string.IsNullOrEmpty(CategorizedMenuItemText))
            {
                writer.Write("CategorizedMenuItemText", CategorizedMenuItemText);
            }
            if (!string.IsNullOrEmpty(AlphabeticMenuItemText))
            {
                writer.Write("AlphabeticMenuItemText", AlphabeticMenuItemText);
            }
            if (!string.IsNullOrEmpty(ResetValueMenuItemText))
            {
                writer.Write("ResetValueMenuItemText", ResetValueMenuItemText);
            }
            if (!string.IsNullOrEmpty(DescriptionMenuItemText))
            {
                writer.Write("DescriptionMenuItemText", DescriptionMenuItemText);
            }
        }
    }
}
