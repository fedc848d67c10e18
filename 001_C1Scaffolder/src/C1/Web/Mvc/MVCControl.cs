using System;
using System.Collections.Generic;

namespace C1.Web.Mvc
{
    /// <summary>
    /// A control found in a view: its name, how it is written, where it stands and its settings.
    /// </summary>
    public class MVCControl
    {
        internal MVCControl(string name, BlockCodeType codeType, int startIndex, int endIndex)
        {
            Name = name;
            CodeType = codeType;
            StartIndex = startIndex;
            EndIndex = endIndex;
            Properties = new Dictionary<string, MVCProperty>(StringComparer.OrdinalIgnoreCase);
        }

        public string Name { get; private set; }

        public BlockCodeType CodeType { get; private set; }

        /// <summary>
        /// The editor's absolute offset (1-based) of the control's first character.
        /// </summary>
        public int StartIndex { get; private set; }

        /// <summary>
        /// The editor's absolute offset (1-based) of the control's last character.
        /// </summary>
        public int EndIndex { get; private set; }

        /// <summary>
        /// The settings in the order they are written.
        /// </summary>
        public Dictionary<string, MVCProperty> Properties { get; private set; }

        /// <summary>
        /// A tag's inner markup (child tags), written back as it was.
        /// </summary>
        public string InnerContent { get; set; }
    }
}
