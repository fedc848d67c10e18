/*
 * Defines the shared payloads for endpoints that report a file dialog's outcome. The request
 * carries a component, a file name and a dialog result, each written to and read from the data
 * pipe under a fixed key. The response carries no fields of its own. The XML and ribbon template
 * requests and responses derive from these two types without adding members, so they all use this
 * wire format.
 */
using System.ComponentModel;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Extensibility;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Protocol;

namespace C1.Win.Design.Protocol.Endpoints.Generic
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FileDialogRequest : Request
    {
        public FileDialogRequest() {}

        /// <summary>
        /// Used by callers building a request to send; the reader constructor below is the one the
        /// endpoints' CreateRequest uses to rebuild it on receipt.
        /// </summary>
        public FileDialogRequest(object component, string fileName, DialogResult dialogResult)
        {
            Component = component;
            FileName = fileName;
            DialogResult = dialogResult;
        }

        public FileDialogRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        public object Component { get; set; }

        public string FileName { get; set; }

        public DialogResult DialogResult { get; set; }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Keys are read by name, so they must match the strings WriteProperties uses exactly.
            Component = reader.ReadObject("Component");
            FileName = reader.ReadStringOrDefault("FileName");
            // The enum travels as its int value, written at the end of WriteProperties; for
            // example, DialogResult.OK is sent as 1 and cast back to OK here.
            DialogResult = (DialogResult)reader.ReadInt32("DialogResult");
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject("Component", Component);
            // A null or empty name is not written at all, so the receiving side gets whatever
            // default ReadStringOrDefault returns and cannot tell an empty name from a null one.
            if (!string.IsNullOrEmpty(FileName))
            {
                writer.Write("FileName", FileName);
            }
            writer.Write("DialogResult", (int)DialogResult);    
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FileDialogResponse : Response
    {
        public FileDialogResponse() {}

        public FileDialogResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Nothing to read or write: beyond what the base Response handles, only the fact of the
        /// reply is exchanged.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
        }
    }
}
