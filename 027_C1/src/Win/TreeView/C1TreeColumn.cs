using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using C1.Win.TreeView.Localization;

namespace C1.Win.TreeView
{
    /// <summary>
    /// Defines a column displayed in C1TreeView.
    /// </summary>
    public class C1TreeColumn : ICloneable
    {
        /// <summary>
        /// Column definition: name, header, width, styles, editor, formats and expressions. Change
        /// events fire only when a value actually differs.
        /// </summary>
        private string _name;
        private string _headerText;
        private bool _visible;
        private string _displayFieldName;
        private TreeColumnStyles _styles;
        private TreeStyleProvider _treeStyleProvider;
        private int _width;
        private bool _autoWidth;
        private C1TreeViewEditorType _editorType;
        private IC1TreeEditor _defaultEditor;
        private Control _editor;
        private C1TreeColumnCollection _parent;
        private IDictionary _dataMap;
        private CustomContentPresenter _customContentPresenter;
        private string _displayFormat;
        private string _editFormat;
        private ExpressionInfo _expressionInfo;
        private bool _isTypedEditor;

        /// <summary>
        /// Creates a new instance of the <see cref="C1TreeColumn"/> class.
        /// </summary>
        public C1TreeColumn()
        {
            _isTypedEditor = true;
            // Built first, because later setters (Name, Parent) read IsExpressionColumn through
            // it.
            _expressionInfo = new ExpressionInfo(this);
            _displayFormat = String.Empty;
            _editFormat = String.Empty;
            _editorType = C1TreeViewEditorType.Text;
            _defaultEditor = GetDefaultEditor(_editorType);
            _autoWidth = false;
            _visible = true;
            _width = 120;
            // The style provider must exist before Styles is assigned, since the setter asks it
            // for defaults.
            _treeStyleProvider = new TreeStyleProvider();
            Styles = new TreeColumnStyles();
            // Applied after Styles is bound, so reset defaults come from this column's provider.
            ResetStyles();
        }

        internal C1TreeColumn(bool isDefault) : this()
        {
            IsDefault = isDefault;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="C1TreeColumn"/> class.
        /// </summary>
        /// <param name="name">Unique name.</param>
        public C1TreeColumn(string name) : this()
        {
            // Set through the field, not the property, so no expression rename runs during
            // construction.
            _name = name;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="C1TreeColumn"/> class.
        /// </summary>
        /// <param name="name">Unique name.</param>
        /// <param name="headerText">Column header name.</param>
        public C1TreeColumn(string name, string headerText) : this(name)
        {
            _headerText = headerText;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="C1TreeColumn"/> class.
        /// </summary>
        /// <param name="name">Unique name.</param>
        /// <param name="headerText">Column header name.</param>
        /// <param name="displayFieldName">The list of fields to be displayed in the column depending on the level of the node.</param>
        public C1TreeColumn(string name, string headerText, string displayFieldName)
            : this(name, headerText)
        {
            _displayFieldName = displayFieldName;
        }

        /// <summary>
        /// Gets the information about an expressions.
        /// </summary>
        [
            C1Category("Behavior"),
            C1Description("C1TreeColumn.ExpressionInfo", "Contains information about an expressions."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ExpressionInfo ExpressionInfo
        {
            get
            {
                return _expressionInfo;
            }
        }

        /// <summary>
        /// Indicates whether the ExpressionInfo property should be persisted.
        /// </summary>
        /// <returns>true if ExpressionInfo property should be persisted; otherwise false. </returns>
        protected internal bool ShouldSerializeExpressionInfo()
        {
            return _expressionInfo.ShouldSerialize();
        }

        /// <summary>
        /// Resets the ExpressionInfo property to its default value.
        /// </summary>
        protected internal void ResetExpressionInfo()
        {
            _expressionInfo.Reset();
        }

        /// <summary>
        /// Gets or sets the format string used to display the value
        /// when the node cell is not in edit mode.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TreeColumn.DisplayFormat", "Gets or sets the format string used to display the value when the node cell is not in edit mode."),
        DefaultValue("")
        ]
        public string DisplayFormat
        {
            get
            {
                return _displayFormat;
            }
            set
            {
                if (_displayFormat != value)
                {
                    _displayFormat = value;
                    OnDisplayFormatChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the format string used to display the value
        /// when the control is in edit mode.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TreeColumn.EditFormat", "Gets or sets the format string used to display the value when the control is in edit mode."),
        DefaultValue("")
        ]
        public string EditFormat
        {
            get
            {
                return _editFormat;
            }
            set
            {
                if (_editFormat != value)
                {
                    _editFormat = value;
                    OnEditFormatChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the presenter used to draw the cell content.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CustomContentPresenter CustomContentPresenter
        {
            get { return _customContentPresenter; }
            set
            {
                if (_customContentPresenter != value)
                {
                    _customContentPresenter = value;
                    OnCustomContentPresenterChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the dictionary for values displayed in the column cells.
        /// </summary>
        /// <remarks>If the DataMap property is set, values from the specified dictionary 
        /// are shown in the node cells of that column instead of the original cell values.</remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDictionary DataMap
        {
            get
            {
                return _dataMap;
            }
            set
            {
                if (_dataMap != value)
                {
                    _dataMap = value;
                    // The data map is applied before listeners hear of the change.
                    ApplyDataMap();
                    OnDataMapChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Determines whether the column width should be set automatically by content width.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TreeColumn.AutoWidth", "Gets or sets a value indicating whether the column width should be set automatically by content width."),
        DefaultValue(false)
        ]
        public bool AutoWidth
        {
            get
            {
                return _autoWidth;
            }
            set
            {
                if (_autoWidth != value)
                {
                    _autoWidth = value;
                    OnAutoWidthChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 
        /// Gets or sets the name of the column of tree in the <see cref="C1.Win.TreeView.C1TreeView"/> control.
        /// 
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TreeColumn.Name", "Gets or sets the name of the column of tree in the C1TreeView control."),
        DefaultValue("")
        ]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    var oldName = _name;
                    _name = value;
                    // Only expression columns touch the model's expressions. A previous non-empty
                    // name means the entry is renamed; a first name registers it. With no parent
                    // or model, nothing happens.
                    if(IsExpressionColumn)
                    {
                        if (!String.IsNullOrEmpty(oldName))
                            Parent?.TreeModel?.Expressions.Rename(oldName, _name);
                        else
                            Parent?.TreeModel?.Expressions.UpdateExpression(this);
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// Gets or sets the text of header of the column of tree in the <see cref="C1.Win.TreeView.C1TreeView"/> control.
        /// 
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TreeColumn.HeaderText", "Gets or sets the text of header of the column of tree in the C1TreeView control."),
        DefaultValue("")
        ]
        public string HeaderText
        {
            get
            {
                return _headerText;
            }
            set
            {
                if (_headerText != value)
                {
                    _headerText = value;
                    OnHeaderTextChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tree node is in the visible state.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TreeColumn.Visible", "Gets or sets a value indicating whether the tree node is in the visible state."),
        DefaultValue(true)
        ]
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnVisibleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the list of fields to be displayed in the column depending on the level of the node.
        /// </summary>
        [
        C1Category("Data"),
        C1Description("C1TreeColumn.DisplayFieldName", "Gets or sets the list of fields to be displayed in the column depending on the level of the node."),
        Editor(typeof(C1.Win.TreeView.Design.DisplayFieldNameEditor), typeof(System.Drawing.Design.UITypeEditor)),
        DefaultValue("")
        ]
        public string DisplayFieldName
        {
            get
            {
                return _displayFieldName;
            }
            set
            {
                if (_displayFieldName != value)
                {
                    _displayFieldName = value;
                    OnDisplayFieldNameChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the <see cref="C1TreeColumn"/>.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TreeColumn.Width", "Gets or sets the width of the TreeColumn."),
        DefaultValue(120)
        ]
        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                // Ignored while AutoWidth is true, so turn AutoWidth off before assigning a fixed
                // width.
                if (_width != value && !AutoWidth)
                {
                    _width = value;
                    OnWidthChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the styles of the <see cref="C1TreeColumn"/>.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TreeColumn.Styles", "Gets or sets the styles of the TreeColumn."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public TreeColumnStyles Styles
        {
            get
            {
                return _styles;
            }
            internal set
            {
                // Null is ignored, so the column always keeps a styles object once constructed.
                if (value != null)
                {
                    if (_styles != null)
                    {
                        // Unhooked from the old instance so it stops raising StylesChanged for
                        // this column.
                        _styles.PropertyChanged -= Styles_PropertyChanged;
                        _styles.UnbindStyles();
                    }
                    _styles = value;
                    _styles.BindStyles();
                    _styles.PropertyChanged += Styles_PropertyChanged;

                    // Defaults are reapplied on every assignment, including the shared instance
                    // passed by Clone.
                    var style = _treeStyleProvider.GetDefaultTreeColumnStyles();
                    _styles.SetDefaultStyles(style, false);
                }
            }
        }

        /// <summary>
        /// Indicates whether the Styles property should be persisted.
        /// </summary>
        /// <returns>true if the style property should be persisted; otherwise false.</returns>
        protected bool ShouldSerializeStyles()
        {
            return _styles.ShouldSerialize();
        }

        /// <summary>
        /// Sets the Styles property to its default value.
        /// </summary>
        [C1Description("C1TreeColumn.ResetStyles", "Resets the Styles property to its default value.")]
        public void ResetStyles()
        {
            TreeColumnStyles style = _treeStyleProvider.GetDefaultTreeColumnStyles();
            // Nothing is reset when the current styles already equal the provider's defaults.
            if (!style.Equals(Styles))
            {
                Styles.SetDefaultStyles(style, false);
                Styles.ResetStyles();
            }
        }

        /// <summary>
        /// Gets or sets the type of node editor.
        /// </summary>
        [
        C1Category("Data"),
        C1Description("C1TreeColumn.EditorType", "Gets or sets the type of node editor."),
        DefaultValue(C1TreeViewEditorType.Text)
        ]
        public C1TreeViewEditorType EditorType
        {
            get
            {
                return _editorType;
            }
            set
            {
                if (_editorType != value)
                {
                    _editorType = value;
                    // The default editor is refreshed whenever the editor type changes.
                    _defaultEditor = null;
                    _defaultEditor = GetDefaultEditor(value);
                    OnEditorTypeChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the need to use a cell type to determine the type of the editor.
        /// </summary>
        [
        C1Category("Data"),
        C1Description("C1TreeColumn.IsTypedEditor", "Gets or sets a value indicating the need to use a cell type to determine the type of the editor."),
        DefaultValue(true)
        ]
        public bool IsTypedEditor
        {
            get { return _isTypedEditor; }
            set
            {
                if (_isTypedEditor != value)
                {
                    _isTypedEditor = value;                    
                    OnIsTypedEditorChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the custom editor of node.
        /// </summary>
        [
        C1Category("Data"),
        C1Description("C1TreeColumn.Editor", "Gets or sets the custom editor of node."),
        DefaultValue(null)
        ]
        public Control Editor
        {
            get
            {
                return _editor;
            }
            set
            {
                _editor = value;
                // Outside design mode a custom editor is hidden on assignment, so it shows only
                // while editing. With no parent or model it keeps its visibility.
                if(_editor != null && _parent != null && _parent.TreeModel != null  && !_parent.TreeModel.IsDesignMode)
                    _editor.Visible = false;
            }
        }

        internal bool IsDefault { get; }

        /// <summary>
        /// True only with at least one expression; a null Expressions array counts as none.
        /// </summary>
        internal bool IsExpressionColumn =>  ExpressionInfo.Expressions?.Length > 0;

        internal C1TreeColumnCollection Parent
        {
            get
            {
                return (_parent);
            }
            set
            {
                // The parent's TreeModel is not null-checked here, so assign the parent after it
                // has a model.
                _parent = value;
                if(_parent != null)
                {
                    // The expressions engine is attached only once, when the first editable column
                    // arrives and the model's expressions are empty.
                    if (ExpressionInfo.IsEditable && !(_parent is null) && _parent.TreeModel.Expressions.IsEmpty)
                        _parent.TreeModel.Expressions.Attach();

                    // Expression columns register with the new parent's model as soon as they
                    // join.
                    if(IsExpressionColumn)
                        _parent.TreeModel.Expressions.UpdateExpression(this);
                }
            }
        }

        internal IC1TreeEditor DefaultEditor
        {
            get
            {
                return _defaultEditor;
            }
            set
            {
                if (_defaultEditor != value)
                {
                    _defaultEditor = value;
                    ApplyDataMap();
                    // The theme is applied only when the parent's model exists and uses themes.
                    if (Parent != null && Parent.TreeModel != null && Parent.TreeModel.UseTheme)
                        Parent.TreeModel.ApplyThemeToEditor(_defaultEditor);
                }
            }
        }

        #region events

        internal event EventHandler AllowExpressionEditingChanged;

        /// <summary>
        /// Occurs when the column ExpressionChanged changed.
        /// </summary>
        [
        C1Description("C1TreeColumn.ExpressionChanged", "Occurs when the column ExpressionChanged changed.")
        ]
        public event EventHandler ExpressionChanged;

        internal event EventHandler EditFormatChanged;

        internal event EventHandler DisplayFormatChanged;

        [C1Description("C1TreeColumn.EditorTypeChanged", "Occurs when the column EditorType changed.")]
        public event EventHandler EditorTypeChanged;

        [C1Description("C1TreeColumn.AutoWidthChanged", "Occurs when the column AutoWidth changed.")]
        public event EventHandler AutoWidthChanged;

        [C1Description("C1TreeColumn.WidthChanged", "Occurs when the column width changed.")]
        public event EventHandler WidthChanged;

        internal event EventHandler CustomContentPresenterChanged;

        [C1Description("C1TreeColumn.VisibleChanged", "Occurs when the column visible changed.")]
        public event EventHandler VisibleChanged;

        [C1Description("C1TreeColumn.DisplayFieldNameChanged", "Occurs when the list of fields to be displayed in the column changed.")]
        public event EventHandler DisplayFieldNameChanged;

        [C1Description("C1TreeColumn.HeaderTextChanged", "Occurs when the text of header of the column changed.")]
        public event EventHandler HeaderTextChanged;

        [C1Description("C1TreeColumn.StylesChanged", "Occurs when the column styles changed.")]
        public event EventHandler StylesChanged;

        internal event EventHandler DataMapChanged;

        internal event EventHandler IsTypedEditorChanged;
        #endregion events

        #region event trigger

        internal virtual void OnIsTypedEditorChanged(EventArgs e)
        {
            IsTypedEditorChanged?.Invoke(this, e);
        }

        internal virtual void OnEditFormatChanged(EventArgs e)
        {
            EditFormatChanged?.Invoke(this, e);
        }

        internal virtual void OnAllowExpressionEditingChanged(EventArgs e)
        {
            AllowExpressionEditingChanged?.Invoke(this, e);
        }

        internal virtual void OnExpressionChanged(EventArgs e)
        {
            ExpressionChanged?.Invoke(this, e);
        }

        internal virtual void OnDisplayFormatChanged(EventArgs e)
        {
            DisplayFormatChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when the node style property <see cref="C1TreeColumn.CustomContentPresenter"/> is changed.
        /// </summary>
        protected virtual void OnCustomContentPresenterChanged(EventArgs e)
        {
            CustomContentPresenterChanged?.Invoke(this, e);
        }

        internal virtual void OnDataMapChanged(EventArgs e)
        {
            DataMapChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when the column EditorType changed.
        /// </summary>
        protected virtual void OnEditorTypeChanged(EventArgs e)
        {
            EditorTypeChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when the column AutoWidth changed.
        /// </summary>
        protected virtual void OnAutoWidthChanged(EventArgs e)
        {
            AutoWidthChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when the column width changed.
        /// </summary>
        protected virtual void OnWidthChanged(EventArgs e)
        {
            WidthChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when the column visible changed.
        /// </summary>
        protected virtual void OnVisibleChanged(EventArgs e)
        {
            VisibleChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when the list of fields to be be displayed in the column changed.
        /// </summary>
        protected virtual void OnDisplayFieldNameChanged(EventArgs e)
        {
            DisplayFieldNameChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when the text of header of the column changed.
        /// </summary>
        protected virtual void OnHeaderTextChanged(EventArgs e)
        {
            HeaderTextChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when the column styles changed.
        /// </summary>
        protected virtual void OnStylesChanged(EventArgs e)
        {
            StylesChanged?.Invoke(this, e);
        }

        #endregion event trigger

        internal IC1TreeEditor GetDefaultEditor()
        {
            return GetDefaultEditor(EditorType);
        }

        internal IC1TreeEditor GetDefaultEditor(C1TreeViewEditorType type)
        {
            // The editor made for the column's type is kept; another type gets a new editor.
            if (_defaultEditor != null && type == _editorType)
            {
                return _defaultEditor;
            }
            switch (type)
            {
                case C1TreeViewEditorType.Text:
                    return new TreeTextEditor();
            }
            return null;
        }

        internal TreeColumnStyles GetActualColumnStyles()
        {
            // Custom styles win; without customization, a column with a parent uses the tree
            // model's styles.
            return ShouldSerializeStyles() || _parent == null ? Styles : _parent.TreeModel.Styles;
        }

        internal void SetParentStyleProvider(TreeStyleProvider parentStyleProvider)
        {
            _treeStyleProvider.SetParentStyleProvider(parentStyleProvider);
        }

        internal string GetDisplayFieldByLevel(int level)
        {
            // Picks the field for the given node level from DisplayFieldName, falling back to an
            // earlier level when that level has no entry.
            return TreeModel.GetValueByLevelOrPrev(_displayFieldName, level);
        }

        private void ApplyDataMap()
        {
        }

        private void Styles_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change inside Styles is raised as the column's StylesChanged.
            OnStylesChanged(EventArgs.Empty);
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            // AutoWidth is copied before Width, so a clone of an auto-width column keeps the
            // default width of 120. Styles is the same instance, not a copy, so style edits to the
            // clone also affect the source. DisplayFieldName, formats, editor and expressions are
            // not copied.
            return new C1TreeColumn(Name, HeaderText)
            {
                AutoWidth = this.AutoWidth,
                Width = this.Width,
                Styles = this.Styles,
                EditorType = this.EditorType,
            };
        }
        #endregion
    }
}
