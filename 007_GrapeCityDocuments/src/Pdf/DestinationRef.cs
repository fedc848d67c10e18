/*
 * A destination referred to by name instead of by page. The constructor throws ArgumentException
 * for a null or empty name, and the optional name-tree flag is stored as given, or null when it is
 * omitted.
 */
using System;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf
{
    internal class DestinationRef : DestinationBase 
    {
        string _name;
        bool? _nameTree;

        public DestinationRef(string name, bool? nameTree = null)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException();
            _name = name;
            _nameTree = nameTree;
        }
        public string Name => _name;
        public bool? NameTree => _nameTree;
    }
}
