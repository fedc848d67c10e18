using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.Win.ExpressionEditor
{
    /// <summary>
    /// The expression helper of a grid: keeps the expressions of the grid's expression columns in
    /// the expression editors and their calculated values per row in <see cref="UnboundCalcData"/>.
    /// </summary>
    internal abstract class GridExpressionHelper : BaseExpressionHelper
    {
        // the names of the columns whose expressions are registered
        private readonly List<string> _columns = new List<string>();

        #region public
        /// <summary>
        /// The calculated values of the expression columns, one row per grid row.
        /// </summary>
        public UnboundData UnboundCalcData { get; protected set; }

        /// <summary>
        /// A column name can hold an expression when it is not empty and not reserved.
        /// </summary>
        public bool IsValidColumnName(string columnName)
        {
            return !string.IsNullOrEmpty(columnName) && (ReservedNames == null || !ReservedNames.Contains(columnName));
        }

        /// <summary>
        /// Registers the expression of a column and evaluates it for every row.
        /// </summary>
        public void UpdateExpression(string columnName)
        {
            if (!IsExpressionSupported || !IsValidColumnName(columnName))
                return;
            if (!IsExpressionColumn(columnName))
            {
                Remove(columnName);
                return;
            }
            UpdateMethod(columnName, GetColumnExpression(columnName));
            if (!_columns.Contains(columnName))
                _columns.Add(columnName);
            UnboundCalcData?.Update(columnName, true);
            for (int row = 0; row < (UnboundCalcData?.RowCount ?? 0); row++)
                EvaluateColumn(row, columnName);
            OnExpressionUpdated(columnName);
        }

        /// <summary>
        /// Removes the expression of a column.
        /// </summary>
        public void Remove(string columnName)
        {
            if (IsExpressionSupported)
                RemoveMethod(columnName);
            _columns.Remove(columnName);
            UnboundCalcData?.Remove(columnName);
        }

        /// <summary>
        /// Evaluates the expressions of one row.
        /// </summary>
        public void Evaluate(int row)
        {
            if (!IsExpressionSupported || UnboundCalcData == null || UnboundCalcData.IsEmpty)
                return;
            foreach (string columnName in _columns.ToArray())
                EvaluateColumn(row, columnName);
        }

        /// <summary>
        /// Gets the calculated value of an expression column in a row.
        /// </summary>
        public object GetCalcData(int row, string columnName)
        {
            if (UnboundCalcData == null || !UnboundCalcData.Contains(columnName) || row < 0 || row >= UnboundCalcData.RowCount)
                return null;
            UnboundCalcData.Update();
            return UnboundCalcData[row, columnName];
        }

        /// <summary>
        /// Clears the calculated values and evaluates them again.
        /// </summary>
        public void ClearCalcData()
        {
            UnboundCalcData?.Clear();
            UpdateExpressions();
        }

        /// <summary>
        /// Keeps the calculated values in step with a change of the data source.
        /// </summary>
        public void UpdateCalcData(ListChangedEventArgs e)
        {
            if (UnboundCalcData == null)
                return;
            UnboundCalcData.Update(e);
            if (e.ListChangedType == ListChangedType.ItemChanged && e.NewIndex > -1)
                Evaluate(e.NewIndex);
        }

        /// <summary>
        /// Inserts empty calculated rows for rows inserted into the grid (such as subtotals).
        /// </summary>
        public void InsertRows(int top, int bottom)
        {
            if (UnboundCalcData == null || UnboundCalcData.IsEmpty)
                return;
            for (int row = top; row <= bottom; row++)
                UnboundCalcData.InsertAt(row);
        }

        public abstract void UpdateExpressions();
        #endregion

        #region protected
        protected abstract void SetGridData(int row, string columnName, object value);
        protected abstract bool TryGetGridRowData(int row, out object value);
        protected abstract string GetColumnExpression(string column);
        protected abstract bool IsExpressionColumn(string column);
        protected abstract bool IsUnboundColumn(string column);
        protected abstract void OnEvaluated(int row, string columnName);
        protected abstract void OnExpressionUpdated(string columnName);
        protected abstract void OnError(int errorCode);
        #endregion

        #region implementation
        private void EvaluateColumn(int row, string columnName)
        {
            object context;
            if (!TryGetGridRowData(row, out context))
                return;
            SetProperty("ItemContext", context);
            object value;
            try
            {
                value = EvaluateMethod(columnName);
            }
            catch (Exception)
            {
                OnError(1);
                return;
            }
            UnboundCalcData.Update();
            UnboundCalcData[row, columnName] = value;
            if (!IsUnboundColumn(columnName))
                SetGridData(row, columnName, value);
            OnEvaluated(row, columnName);
        }
        #endregion
    }
}
