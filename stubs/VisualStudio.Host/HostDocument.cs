// Stand-in for Visual Studio's editor: a file opened as a text buffer with one caret, edited through points at
// 1-based offsets, written back to disk on Save.
using System;
using System.IO;
using System.Text;
using EnvDTE;

namespace VisualStudio.Host
{
    internal class HostDocument
    {
        readonly HostProjectItem _item;

        public HostDocument(HostProjectItem item)
        {
            _item = item;
            Text = new StringBuilder(File.ReadAllText(item.Path));
            Caret = 1;
            Proxy = HostProxy.Wrap<Document>(this);
        }

        internal StringBuilder Text { get; private set; }
        internal int Caret { get; set; }
        internal bool Dirty { get; set; }
        public Document Proxy { get; private set; }
        public string FullName => _item.Path;
        public ProjectItem ProjectItem => _item.Proxy;
        public bool ReadOnly => false;
        public bool Saved => !Dirty;
        public object Selection => HostProxy.Wrap<TextSelection>(new HostSelection(this));

        public object Object(string modelKind)
        {
            return HostProxy.Wrap<TextDocument>(new HostTextDocument(this));
        }

        public vsSaveStatus Save(string fileName)
        {
            File.WriteAllText(string.IsNullOrEmpty(fileName) ? _item.Path : fileName, Text.ToString());
            Dirty = false;
            // Always reports success. Visual Studio can also report a failed or cancelled save.
            return vsSaveStatus.vsSaveSucceeded;
        }

        internal EditPoint Point(int offset)
        {
            return HostProxy.Wrap<EditPoint>(new HostPoint(this, offset), typeof(TextPoint), typeof(VirtualPoint));
        }
    }

    internal class HostTextDocument
    {
        readonly HostDocument _document;

        public HostTextDocument(HostDocument document)
        {
            _document = document;
        }

        public TextPoint StartPoint => _document.Point(1);
        public TextPoint EndPoint => _document.Point(_document.Text.Length + 1);
        public TextSelection Selection => (TextSelection)_document.Proxy.Selection;
    }

    internal class HostSelection
    {
        readonly HostDocument _document;

        public HostSelection(HostDocument document)
        {
            _document = document;
        }

        public VirtualPoint ActivePoint => (VirtualPoint)_document.Point(_document.Caret);

        /// <summary>
        /// extend is ignored and only the caret moves. In Visual Studio, true extends the
        /// selection.
        /// </summary>
        public void StartOfDocument(bool extend)
        {
            _document.Caret = 1;
        }

        public void EndOfDocument(bool extend)
        {
            _document.Caret = _document.Text.Length + 1;
        }

        public void MoveToAbsoluteOffset(int offset, bool extend)
        {
            _document.Caret = offset;
        }
    }

    internal class HostPoint
    {
        readonly HostDocument _document;
        int _offset;

        public HostPoint(HostDocument document, int offset)
        {
            _document = document;
            _offset = offset;
        }

        public int AbsoluteCharOffset => _offset;

        public EditPoint CreateEditPoint()
        {
            return _document.Point(_offset);
        }

        /// <summary>
        /// The text up to another point, or of the given number of characters.
        /// </summary>
        public string GetText(object pointOrCount)
        {
            var end = End(pointOrCount);
            return _document.Text.ToString(Math.Min(_offset, end) - 1, Math.Abs(end - _offset));
        }

        public void Insert(string text)
        {
            _document.Text.Insert(_offset - 1, text);
            _offset += text.Length;
            _document.Dirty = true;
        }

        public void Delete(object pointOrCount)
        {
            var end = End(pointOrCount);
            _document.Text.Remove(Math.Min(_offset, end) - 1, Math.Abs(end - _offset));
            _offset = Math.Min(_offset, end);
            _document.Dirty = true;
        }

        public void ReplaceText(object pointOrCount, string text, int flags)
        {
            // flags are ignored here. In Visual Studio they choose options such as keeping markers
            // or normalizing newlines.
            Delete(pointOrCount);
            Insert(text);
        }

        /// <summary>
        /// Formatting is the editor's own business; the text stays as inserted.
        /// </summary>
        public void SmartFormat(TextPoint point)
        {
        }

        int End(object pointOrCount)
        {
            return pointOrCount is int ? Math.Min(_offset + (int)pointOrCount, _document.Text.Length + 1) : ((TextPoint)pointOrCount).AbsoluteCharOffset;
        }
    }
}
