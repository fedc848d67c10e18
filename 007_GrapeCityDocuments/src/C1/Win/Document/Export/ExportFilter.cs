using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using C1.Util.Win;
using C1.Zip;

namespace C1.Win.Document.Export
{
    /// <summary>
    /// Provides a base class for export filters used by the <see cref="C1DocumentSource.RenderToDocument(C1.Win.Document.RenderFilter)"/>
    /// or <see cref="C1DocumentSource.ExportTo(C1.Win.Document.Export.ExportFilter)"/> methods. The bigger picture is that you can call <see cref="C1DocumentSource.ExportTo(C1.Win.Document.Export.ExportFilter)"/>
    /// to export a document to a different file format, you can choose to display the exported document after it was
    /// converted (<see cref="C1.Win.Document.Export.ExportFilter.Preview"/>), and localize it to specific language (<see cref="Text.Localizer"/>).
    /// Currently built-in filters include: <see cref="PdfExporter"/>, <see cref="TextExporter"/>,
    /// <see cref="EmfExporter"/>, <see cref="BmpExporter"/>, <see cref="GifExporter"/>, <see cref="JpegExporter"/>,
    /// <see cref="TiffExporter"/>. Other filters can be implemented by you or provided by third party companies.
    /// </summary>
    /// <example>
    /// The C1Documents Export Sample illustrates how to export a C1Document to a PDF file, preview it in the system PDF viewer and localize it. Please choose one of the sample codes to check.
    /// <code title="Example 1" description="The sample code of part one." source="CS\Samples\C1.WinForms.C1Document.DocumentExportSample\Form1.cs" lang="cs"/>
    /// <code title="Example 2" description="The sample code of part two." source="VB\Samples\C1.WinForms.C1Document.DocumentExportSample\Form1.vb" lang="vb"/>
    /// </example>
	public abstract class ExportFilter : IDisposable
    {
        #region fields
        DocumentInfo _documentInfo;
        bool _preview, _showOptions, _useZipForMultipleFiles;
        int? _maxPageNumber = null;
        OutputRange _range = OutputRange.All;

        /// <summary>
        /// Each created file is appended here. The list is cleared when an export starts, so it
        /// holds only the files of the latest export.
        /// </summary>
        private List<string> _outputFiles = new List<string>();
        /// <summary>
        /// Shared by all filter instances and keyed by the provider's default extension, so the
        /// viewer lookup runs at most once per extension for the life of the process. A failed
        /// lookup is cached as false as well.
        /// </summary>
        static Dictionary<string, bool> _canPreviews = new Dictionary<string, bool>();
        #endregion

        #region object model
        /// <summary>
        /// Constructor to be used by filter writers.
        /// </summary>
        protected ExportFilter()
        {
        }

        internal abstract void InternalExport(IExecutionContext context);

        [SmartAssembly.Attributes.DoNotObfuscate]
        internal abstract bool IsPaginated();

		/// <summary>
		/// Finalizer.
		/// </summary>
		~ExportFilter()
		{
			// Called from the finalizer with false, so managed objects must not be touched during
			// this path.
			Dispose(false);
		}
		#endregion

        #region properties
        /// <summary>
        /// When overriden in a derived class, returns the <see cref="ExportProvider"/> providing this filter.
        /// </summary>
        public abstract ExportProvider ExportProvider
        {
            get;
        }
        #endregion

        #region public methods

        #region input/output options
        /// <summary>
        /// When overriden in derived class and derived class allows user to select output page range -
        /// overrides default behavior to allow range selection.
        /// </summary>
        /// <param name="rangeType">output range type</param>
        /// <returns>true if specific range output is supported; false otherwise</returns>
        public virtual bool CanExportRange(OutputRangeType rangeType)
        {
            // By default only whole-document export is supported; filters that allow page ranges
            // override this.
            return rangeType == OutputRangeType.All;
        }

        /// <summary>
        /// When overridden in a derived class, copies export filter properties to the <see cref="ExportOptionsFormBase"/>.
		/// This method helps <see cref="ShowOptionsDialog"/> to display the standard options dialog.
		/// </summary>
		/// <remarks>
		/// <para>When overriding this method in a derived class, use it to:</para>
		/// <list type="bullet">
		/// <item>transform any properties of your filter class into properties of
		/// <see cref="ExportOptionsFormBase"/>,</item>
		/// <item>adjust the values of Page Range and Document Info tabs,</item>
		/// <item>hide or show the appropriate tab pages of the options dialog.</item>
		/// </list>
		/// </remarks>
		/// <param name="f">Options form.</param>
		/// <exception cref="ArgumentException"><paramref name="f"/> is of a type not supported by the filter.</exception>
		protected virtual void CopyPropertiesToOptionsForm(ExportOptionsFormBase f)
		{
			// The dialog gets a clone of DocumentInfo, so edits made in a cancelled dialog never
			// reach the filter.
			f.MaxPageNumber = MaxPageNumber;

            // allow preview only if filename specified
			f.Preview = _preview && CanShowPreview;
			if (_range != null)
				f.Range = _range;
			if (_documentInfo != null)
                f.DocumentInfo = _documentInfo.Clone();
        }

		/// <summary>
		/// When overridden in a derived class, copies the <see cref="ExportOptionsFormBase"/> properties to the export filter properties.
		/// This method helps <see cref="ShowOptionsDialog"/> to get the result from the standard options dialog.
		/// </summary>
		/// <remarks>
		/// <para>When overriding this method in a derived class, use it to transform properties of
		/// <see cref="ExportOptionsFormBase"/> into specific properties of your filter class.</para>
		/// </remarks>
		/// <param name="f">Options form.</param>
		/// <exception cref="ArgumentException"><paramref name="f"/> is of a type not supported by the filter.</exception>
		protected virtual void CopyPropertiesFromOptionsForm(ExportOptionsFormBase f)
		{
			_preview = f.Preview;
            if (f.DocumentInfo != null)
            {
                // AssignFrom updates the existing instance in place, so code holding the
                // DocumentInfo reference sees the accepted values.
                if (_documentInfo != null)
                    _documentInfo.AssignFrom(f.DocumentInfo);
                else
                    _documentInfo = f.DocumentInfo.Clone();
            }
			if (f.Range != null)
				_range = f.Range;
		}

        internal virtual void OnDocumentSourceChanged()
        {
        }

        internal bool CanShowPreview
        {
            get
            {
                string fileName = _fileName;

                // Output going only to a stream leaves nothing on disk to open, so preview is
                // unavailable.
                if (String.IsNullOrEmpty(fileName))
                {
                    return false;
                }
                else
                {
                    if (!_canPreviews.ContainsKey(this.ExportProvider.DefaultExtension))
                    {
                        try
                        {
                            bool b = CanPreviewFile(fileName);

                            _canPreviews.Add(this.ExportProvider.DefaultExtension, b);

                            return b;
                        }
                        catch
                        {
                            _canPreviews.Add(this.ExportProvider.DefaultExtension, false);
                        }
                    }

                    return _canPreviews[this.ExportProvider.DefaultExtension];
                }
            }
        }

        internal void ShowPreview()
        {
            // The first recorded output is the main file, or the zip archive when zip output went
            // to FileName.
            if (OutputFiles.Count > 0)
                PreviewFile(OutputFiles[0]);
        }

        internal virtual bool CanPreviewFile(string fileName)
        {
            try
            {
                uint pcchOut = 0;

                // When the output buffer is null, AssocQueryString returns S_FALSE (1) and stores
                // the needed buffer length in pcchOut. Only that result counts as "an associated
                // executable exists"; any error HRESULT gives false.
                return Win32.AssocQueryString(Win32.ASSOCF.ASSOCF_INIT_DEFAULTTOSTAR, Win32.ASSOCSTR.ASSOCSTR_EXECUTABLE, Path.GetExtension(this.FileName), "open", null, ref pcchOut) == 0x00000001;
            }
            catch
            {
                // If the native call itself cannot be made, assume a viewer exists rather than
                // hiding the preview option.
                return true;
            }
        }
        
        internal virtual void PreviewFile(string fileName)
        {
            // On .NET 5, UseShellExecute defaults to false. It must be true so the shell opens the
            // document with its associated application instead of trying to run the file.
            Process.Start(new ProcessStartInfo { FileName = fileName, UseShellExecute = true });
        }

        Stream _mainStream;
        /// <summary>
        /// A caller-supplied stream is returned as is. It is not added to OutputFiles and EndExport
        /// does not dispose it, so the caller keeps ownership. FileMode.Create truncates any
        /// existing file.
        /// </summary>
        internal Stream GetMainStream()
        {
            if (_stream != null)
                return _stream;

            _mainStream = new FileStream(_fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            _outputFiles.Add(_fileName);

            return _mainStream;
        }

        C1ZipFile _zipFile;
        /// <summary>
        /// In zip mode, every requested file becomes an entry in one archive, created on the first
        /// call. The archive wraps the caller's stream if one is set; otherwise it is written to
        /// FileName, which is then the only path recorded in OutputFiles.
        /// </summary>
        internal Stream GetStream(string fileName)
        {
            if (_useZipForMultipleFiles || String.IsNullOrEmpty(_fileName))
            {
                if (_zipFile == null)
                {
                    if (_stream != null)
                    {
                        _zipFile = new C1ZipFile(_stream, true);
                    }
                    else
                    {
                        _outputFiles.Add(_fileName);
                        _mainStream = new FileStream(_fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
                        _zipFile = new C1ZipFile(_mainStream, true);
                    }
                }

                return _zipFile.Entries.OpenWriter(fileName, true);
            }

            string outFile;
            if (String.IsNullOrEmpty(_fileName))
            {
                outFile = fileName;
            }
            else
            {
                // A rooted name is used unchanged. A name equal to the main file's name, ignoring
                // case, maps to the main file. Any other name is prefixed with the main file's
                // base name, e.g. FileName "C:\out\report.html" with "img1.png" gives
                // "C:\out\report_img1.png".
                if (Path.IsPathRooted(fileName))
                    outFile = fileName;
                else
                    if (String.Compare(Path.GetFileName(_fileName), fileName, true) == 0)
                        outFile = _fileName;
                    else
                        outFile = Path.Combine(Path.GetDirectoryName(_fileName),
                            String.Format("{0}_{1}", Path.GetFileNameWithoutExtension(_fileName), fileName));
            }

            _outputFiles.Add(outFile);
            // This stream is not tracked, so the caller must dispose it; EndExport only releases
            // the zip and the main stream.
            return new FileStream(outFile, FileMode.Create, FileAccess.Write, FileShare.Read);
        }

        internal void EndExport()
        {
            // The zip is closed before the main stream because closing it finishes the archive
            // inside that stream; disposing the stream first would cut the archive short. Both
            // fields are reset, so a second call does nothing and the next export starts a fresh
            // archive.
            if (_zipFile != null)
            {
                _zipFile.Close();
                _zipFile = null;
            }

            if (_mainStream != null)
            {
                _mainStream.Dispose();
                _mainStream = null;
            }
        }

        [SmartAssembly.Attributes.DoNotObfuscate]
        internal void Export(IExecutionContext context)
        {
            _outputFiles.Clear();
            try
            {
                InternalExport(context);
            }
            finally
            {
                // Runs even when InternalExport throws, so a failed export does not leave the
                // output file open and locked.
                EndExport();
            }
        }

        internal int? MaxPageNumber
        {
            [SmartAssembly.Attributes.DoNotObfuscate]
            get { return _maxPageNumber; }
            [SmartAssembly.Attributes.DoNotObfuscate]
            set { _maxPageNumber = value; }
        }

        /// <summary>
        /// Current values of filter properties.
        /// </summary>
        C1Document _document;
        IList<C1Page> _pages;
        C1PageSettings _pageSettings;

        internal C1Document Document
        {
            [SmartAssembly.Attributes.DoNotObfuscate]
            get { return _document; }
            [SmartAssembly.Attributes.DoNotObfuscate]
            set { _document = value; }
        }

        internal IList<C1Page> Pages
        {
            [SmartAssembly.Attributes.DoNotObfuscate]
            get { return _pages; }
            [SmartAssembly.Attributes.DoNotObfuscate]
            set { _pages = value; }
        }

        C1DocumentSource _documentSource;
        internal C1DocumentSource DocumentSource
        {
            [SmartAssembly.Attributes.DoNotObfuscate]
            get { return _documentSource; }
            
            [SmartAssembly.Attributes.DoNotObfuscate]
            set 
            {
                // Assigning the same source again does not raise OnDocumentSourceChanged.
                if (_documentSource == value)
                    return;
                _documentSource = value;
                OnDocumentSourceChanged();
            }
        }
        #endregion

        #region destructors
        /// <summary>
        /// Performs cleanup provided by GC.SuppressFinalize method.
        /// </summary>
        public void Dispose()
		{
			Dispose(true);
			// After explicit disposal the finalizer is not needed, so it is suppressed.
			GC.SuppressFinalize(this);
        }

		/// <summary>
		/// Performs cleanup provided by Dispose method.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
		}
		#endregion

        #region showing Options Dialog
		/// <summary>
		/// Displays a modal dialog to change some or all of the export filter settings.
		/// It calls <see cref="CopyPropertiesToOptionsForm"/> before showing itself,
		/// and then <see cref="CopyPropertiesFromOptionsForm"/> after successful closing.
		/// </summary>
		/// <remarks>The default implemenation uses settings form defined by
		/// <see cref="ExportProvider.OptionsFormClass"/> property.
		/// </remarks>
		/// <returns>True if user successfully closed the dialog.</returns>
		public virtual bool ShowOptionsDialog()
        {
            bool retval = false;
            // Returns false without showing anything when the provider has no options dialog. On
            // Cancel it also returns false and the filter's properties stay unchanged.
            if (this.ExportProvider.CanShowOptions)
            {
                using (ExportOptionsFormBase f = ExportOptionsFormBase.CreateForm(this, this.ExportProvider.OptionsFormClass, null))
                {
                    CopyPropertiesToOptionsForm(f);
                    // Init runs after the properties are copied, so the form initializes from the
                    // filter's values.
                    f.Init();
                    if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        CopyPropertiesFromOptionsForm(f);
                        retval = true;
                    }
                }
            }

            return retval;
        }

        /// <summary>
		/// If <see cref="FileName"/> specified, will show exported document when
		/// export operation performed.
        /// Tells the filter instance whether to display the exported document.
		/// </summary>
		public bool Preview
        {
            get { return _preview; }
            set { _preview = value; }
        }

        /// <summary>
        /// Tells the filter instance whether to display content options dialog before export operation.
        /// </summary>
        public bool ShowOptions
        {
            get { return _showOptions; }
            set { _showOptions = value; }
        }
        #endregion

        public C1PageSettings PageSettings
        {
            get { return _pageSettings; }
            set { _pageSettings = value; }
        }

        #region file settings
        string _fileName;
		/// <summary>
		/// Specifies or returns a file name.
		/// </summary>
		public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

		Stream _stream;
		/// <summary>
		/// Specifies or returns a stream.
		/// </summary>
		public Stream Stream
        {
            get { return _stream; }
            set { _stream = value; }
        }

        /// <summary>
        /// When overridden in derived class returns true, if filter supporting multiple file output,
        /// indicating that this filter instance is capable of producing multiple output files.
        /// </summary>
        public bool MultiFile
        {
            get { return m_MultiFile; }
        }

        public bool UseZipForMultipleFiles
        {
            get { return _useZipForMultipleFiles; }
            set { _useZipForMultipleFiles = value; }
        }

        public List<string> OutputFiles
        {
            get { return _outputFiles; }
        }
        #endregion

        /// <summary>
		/// Specifies or returns the sub-range of the document to be exported, if the filter writer
		/// allows this by overriding <see cref="CopyPropertiesToOptionsForm"/> method and
		/// showing Page Range part of the dialog.
        /// </summary>
        /// <exception cref="ArgumentException"><paramref name="value"/> is null.</exception>
        public OutputRange Range
        {
            get { return _range; }
            set
            {
                // Rejecting null here keeps _range non-null; it starts as OutputRange.All.
                if (value == null)
                    throw new ArgumentException();
                _range = value;
            }
        }

        public DocumentInfo DocumentInfo
        {
            get { return _documentInfo; }
            set { _documentInfo = value; }
        }
        #endregion

        #region protected fields
        /// <summary>
        /// Filter instance should set this to true if it produces multiple output files.
        /// </summary>
        protected bool m_MultiFile;
        #endregion
    }
}
