/*
 * Gives code a link to an expression editor collection that is loaded at run time and reached only
 * through reflection, by property and method name. BaseExpressionHelper creates or receives that
 * collection and pushes the subclass's DataSource and DataMember into it. It also forwards update,
 * remove, rename, evaluate and theme calls to the collection. UnboundData keeps a separate
 * DataTable of object-typed columns and keeps its row count in step with the abstract RowCount.
 * Both classes dispose what they hold when disposed.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace C1.Win.ExpressionEditor
{
    internal abstract class BaseExpressionHelper : IDisposable
    {
        #region const and field
        private const string DataSourceProperty = "DataSource";
        private const string DataMemberProperty = "DataMember";
        private const string EvaluateMethodName = "Evaluate";

        /// <summary>
        /// Starts true, so the first call to OnExpressionEditorCollectionChanged disposes whatever
        /// collection is held at that moment, which is nothing if none was attached. Later
        /// replacements leave the previous collection undisposed.
        /// </summary>
        private bool _innerCollection = true;
        #endregion

        #region public
        /// <summary>
        /// An object represents a C1.Win.ExpressionEditor.ExpressionEditorCollection
        /// </summary>
        public object ExpressionEditors { get; set; }

        /// <summary>
        /// Every reflective property access, as well as ThemeChanged, is skipped unless both values
        /// are non-null.
        /// </summary>
        public bool IsExpressionSupported => ExpressionEditors != null && DataSource != null;

        public virtual ICollection<string> ReservedNames { get; protected set; }

        public void AttachExpressionEditor()
        {
            var loader = new Reflection.AssemblyLoader("C1.Win.ExpressionEditor.5");
            // When CreateInstance returns null, ExpressionEditors keeps its previous value and
            // nothing is pushed.
            var collection = loader?.CreateInstance("C1.Win.ExpressionEditor.ExpressionEditorCollection", null);
            if (collection != null)
            {
                ExpressionEditors = collection;
                if (IsExpressionSupported)
                {
                    UpdateSource();
                    UpdateDataMember();
                }
            }
        }

        /// <summary>
        /// Returns true, and calls the OnUpdateSource hook, only when SetProperty actually assigned
        /// a value. It returns false when expressions are unsupported, when the property is
        /// missing, or when the value is the same reference.
        /// </summary>
        public bool UpdateSource()
        {
            if (SetProperty(DataSourceProperty, DataSource))
            {
                OnUpdateSource();
                return true;
            }
            return false;
        }

        public bool UpdateDataMember()
        {
            if (SetProperty(DataMemberProperty, DataMember))
            {
                OnUpdateDataMember();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Swaps in a collection supplied from outside, then pushes the source and member again. A
        /// null collection makes IsExpressionSupported false, so nothing is pushed.
        /// </summary>
        public virtual void OnExpressionEditorCollectionChanged(object collection)
        {
            if (_innerCollection)
            {
                (ExpressionEditors as IDisposable)?.Dispose();
                _innerCollection = false;
            }

            ExpressionEditors = collection;
            if (IsExpressionSupported)
            {
                UpdateSource();
                UpdateDataMember();
            }
        }
        #endregion

        #region protected
        /// <summary>
        /// Does nothing when no public Update is found. Unlike ThemeChanged it does not check
        /// IsExpressionSupported, so ExpressionEditors must already be non-null.
        /// </summary>
        protected void UpdateMethod(string columnName, string expression)
        {
            var method = ExpressionEditors.GetType().GetMethod("Update");
            method?.Invoke(ExpressionEditors, new object[] { columnName, expression });
        }

        /// <summary>
        /// Yields false both when Remove is missing and when it returns false, so a caller cannot
        /// tell the two apart.
        /// </summary>
        protected bool RemoveMethod(string columnName)
        {
            var method = ExpressionEditors.GetType().GetMethod("Remove");
            return method != null && (bool)method.Invoke(ExpressionEditors, new object[] { columnName });
        }
        protected bool RenameMethod(string oldName, string newName)
        {
            var method = ExpressionEditors.GetType().GetMethod("Rename");
            return method != null && (bool)method.Invoke(ExpressionEditors, new object[] { oldName, newName });
        }

        /// <summary>
        /// Looks up the overload taking a single string. With no null check, a missing overload
        /// makes the Invoke call throw instead of returning null.
        /// </summary>
        protected object EvaluateMethod(string columnName)
        {
            return ExpressionEditors.GetType().GetMethod(EvaluateMethodName, new Type[] { typeof(string) })
                                    .Invoke(ExpressionEditors, new object[] { columnName });
        }

        /// <summary>
        /// Passes a theme change on to the expression editors.
        /// </summary>
        /// <param name="theme">The new theme.</param>
        internal void ThemeChanged(object theme)
        {
            if (IsExpressionSupported)
            {
                var method = ExpressionEditors.GetType().GetMethod("ThemeChanged");
                method?.Invoke(ExpressionEditors, new object[] { theme });
            }
        }

        /// <summary>
        /// Returns null when expressions are unsupported, when the property is missing, or when its
        /// value is null.
        /// </summary>
        protected object GetProperty(string propertyName)
        {
            if (IsExpressionSupported)
            {
                var info = ExpressionEditors.GetType().GetProperty(propertyName);
                return info?.GetValue(ExpressionEditors, null);
            }
            return null;
        }
        protected bool SetProperty(string propertyName, object value)
        {
            if (IsExpressionSupported)
            {
                var info = ExpressionEditors.GetType().GetProperty(propertyName);
                // The != operator compares object references here, so an equal string held in a
                // different instance counts as a change and is set again.
                if (info != null && info.GetValue(ExpressionEditors, null) != value)
                {
                    info.SetValue(ExpressionEditors, value, null);
                    return true;
                }
            }
            return false;
        }

        protected virtual void OnUpdateSource()
        { }
        protected virtual void OnUpdateDataMember()
        { }

        /// <summary>
        /// Supplied by the subclass and read by both IsExpressionSupported and UpdateSource.
        /// </summary>
        protected abstract object DataSource { get; }
        protected abstract string DataMember { get; }

        /// <summary>
        /// Disposes whichever collection is current, including one supplied through
        /// OnExpressionEditorCollectionChanged.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                (ExpressionEditors as IDisposable)?.Dispose();
                ExpressionEditors = null;
            }
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// Stores values for columns that have no backing data, in a DataTable that is created lazily
    /// by the Update overloads.
    /// </summary>
    internal abstract class UnboundData : IDisposable
    {
        #region Data
        public abstract int RowCount { get; }

        /// <summary>
        /// True until an Update overload first creates the table, and true again after Dispose.
        /// </summary>
        public bool IsEmpty => _data == null;
        /// <summary>
        /// Adds a blank row at pos without consulting RowCount, and does nothing while the table is
        /// missing.
        /// </summary>
        public void InsertAt(int pos)
        {
            _data?.Rows.InsertAt(_data.NewRow(), pos);
        }

        private System.Data.DataTable _data;

        public bool Contains(string columnName)
        {
            return _data?.Columns.Contains(columnName) ?? false;
        }

        /// <summary>
        /// Has no guards: the table must exist, row must be in range and the column must exist.
        /// </summary>
        public object this[int row, string col]
        {
            get => _data.Rows[row][col];
            set => _data.Rows[row][col] = value;
        }

        /// <summary>
        /// The old column's values are dropped. Update(newName) then adds a fresh empty column, so
        /// "A" holding values becomes "B" holding none.
        /// </summary>
        public void Rename(string oldName, string newName)
        {
            if (_data != null && _data.Columns.Contains(oldName))
            {
                _data.Columns.Remove(oldName);
                Update(newName);
            }
        }

        public void Remove(string name)
        {
            if (_data != null && _data.Columns.Contains(name))
            {
                _data.Columns.Remove(name);
            }
        }
        /// <summary>
        /// Removes every row, then Update rebuilds RowCount empty rows if any columns exist. When
        /// the table is missing, Update only creates it.
        /// </summary>
        public void Clear()
        {
            _data?.Rows.Clear();
            Update();
        }
        #endregion

        #region Implement
        /// <summary>
        /// The first call only creates an empty table and returns, leaving it without rows. Later
        /// calls resize the table only once it has columns. For example, with 5 rows and a RowCount
        /// of 3, rows 4 and 3 are removed.
        /// </summary>
        public void Update()
        {
            if (_data == null)
            {
                _data = new System.Data.DataTable("UnboundCalcData");
                return;
            }
            if (_data.Columns.Count > 0)
            {
                var newSize = RowCount;
                if (newSize > _data.Rows.Count)
                {
                    for (var i = _data.Rows.Count; i < newSize; i++)
                    {
                        _data.Rows.Add(_data.NewRow());
                    }
                }
                else if (newSize < _data.Rows.Count)
                {
                    // Removing from the end keeps the lower indices valid while the loop runs.
                    for (var i = _data.Rows.Count - 1; i >= newSize; i--)
                    {
                        _data.Rows.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Reset, add and delete events wipe all stored values and resize the table. Any other
        /// change type leaves the table untouched.
        /// </summary>
        public void Update(System.ComponentModel.ListChangedEventArgs e)
        {
            if (_data == null)
            {
                Update();
                return;
            }
            switch (e.ListChangedType)
            {
                case System.ComponentModel.ListChangedType.Reset:
                case System.ComponentModel.ListChangedType.ItemAdded:
                case System.ComponentModel.ListChangedType.ItemDeleted:
                    Clear();
                    break;
            }
        }

        /// <summary>
        /// Creates the table without returning early, unlike Update(). A new column is then sized
        /// at once through Update: adding "Total" to a fresh table produces RowCount empty rows.
        /// </summary>
        public void Update(string columnName, bool clear = false)
        {
            if (_data == null)
            {
                _data = new System.Data.DataTable("UnboundCalcData");
            }
            if (!_data.Columns.Contains(columnName))
            {
                _data.Columns.Add(columnName, typeof(object));
                Update();
            }
            else if (clear)
            {
                // Reached only for an existing column when clear is true. It resets that column in
                // every row and leaves the row count unchanged.
                foreach (System.Data.DataRow row in _data.Rows)
                {
                    row[columnName] = null;
                }
            }
        }
        #endregion

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Setting the field to null afterwards makes IsEmpty true again, and the next
                // Update call creates a new table.
                _data?.Dispose();
                _data = null;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

}
