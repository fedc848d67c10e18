using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using C1.Win.Localization;
using System.Linq;
using System.Text;

namespace C1.Chart
{
    /// <summary>
    /// Specifies an interface for a heatmap's color scale.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IColorScale
    {
        /// <summary>
        /// Converts the given value to color.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The color.</returns>
        int Convert(double value);

        /// <summary>
        /// Gets the color axis for the color scale.
        /// </summary>
        IColorAxis Axis { get; }
    }

    /// <summary>
    /// Encupsulates data with color information. The bulk of functionality is delegated to the inner HeatmapHelper.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IHeatmap : ISeries, IStyleProvider, IAxesProvider
    {
        /// <summary>
        /// Gets the color scale of the heatmap.
        /// </summary>
        IColorScale ColorScale { get; }

        /// <summary>
        /// Gets the start X value.
        /// </summary>
        double StartX { get; }

        /// <summary>
        /// Gets the start Y value.
        /// </summary>
        double StartY { get; }

        /// <summary>
        /// Gets the X step.
        /// </summary>
        double StepX { get; }

        /// <summary>
        /// Gets the Y step.
        /// </summary>
        double StepY { get; }
    }

    /// <summary>
    /// Encapsulates common functionality for Heatmap series: rendering and API for data manipulation.
    /// </summary>
    internal class HeatmapHelper
    {
        IHeatmap _hmap;

        public HeatmapHelper(IHeatmap heatmap)
        {
            _hmap = heatmap;
        }

        /// <summary>
        /// Data is rebuilt from the source on every read, so each render, GetValues or GetItem call
        /// copies the whole table again.
        /// </summary>
        double[,] Data
        {
            get
            {
                var src = _hmap.DataSource;
                var dt = src as DataTable;
                if (dt != null)
                {
                    string[] colNames = null;
                    // BindingX may hold a comma-separated column list; names not found in the
                    // table are skipped, with no error.
                    if (!string.IsNullOrEmpty(_hmap.BindingX))
                    {
                        colNames = _hmap.BindingX.Split(',');
                    }
                    List<DataColumn> cols = new List<DataColumn>();
                    if (colNames != null)
                    {
                        foreach (var name in colNames)
                        {
                            if (dt.Columns.Contains(name))
                            {
                                cols.Add(dt.Columns[name]);
                            }
                        }
                    }
                    else
                    {
                        // Without BindingX, only columns typed double are used, and all of them
                        // are taken.
                        foreach (DataColumn col in dt.Columns)
                        {
                            if (col.DataType == typeof(double))
                            {
                                cols.Add(col);
                            }
                        }
                    }
                    // Table rows become grid rows and the chosen columns become grid columns.
                    var data = new double[dt.Rows.Count, cols.Count];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        for (int j = 0; j < cols.Count; j++)
                        {
                            data[i, j] = DataUtils.ToDouble(dt.Rows[i][cols[j]]);
                        }
                    }
                    return data;
                }
                else
                {
                    // Any source that is neither a DataTable nor a double[,] yields null, and
                    // nothing is drawn.
                    return src as double[,];
                }
            }
        }

        IChart Chart
        {
            get
            {
                return _hmap.Chart;
            }
        }

        ILegendItemsProvider LegendItemsProvider
        {
            get
            {
                if (_hmap == null)
                {
                    return null;
                }
                return _hmap.ColorScale as ILegendItemsProvider;
            }
        }

        public void RenderData(IRenderEngine engine)
        {
            // data
            var data = Data;
            if (data != null)
            {
                int rowCount = data.GetLength(0);
                int colCount = data.GetLength(1);
                int seriesIndex = Chart.Series.IndexOf(_hmap);

                // heat map params
                bool rotated = Chart.IsRotated();
                double startX = _hmap.StartX, startY = _hmap.StartY;
                double stepX = _hmap.StepX, stepY = _hmap.StepY;
                var scale = _hmap.ColorScale;

                // clipping
                var clipRect = Chart.GetPlotRect();
                // The clip width is reduced by one, so cells, which are drawn one pixel wider, do
                // not spill past the plot's right edge.
                clipRect.Width--;
                engine.SetClipRect(clipRect);

                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < colCount; j++)
                    {
                        // A rotated chart swaps which index feeds the x position; for example,
                        // with defaults, row 2 and column 3 unrotated sit at x = 1.5 and y = 2.5.
                        double x = (rotated ? j : i) * stepX + startX;
                        double y = (rotated ? i : j) * stepY + startY;
                        // render cell
                        var x1 = Chart.AxisX.Convert(x);
                        var y1 = Chart.AxisY.Convert(y);
                        var x2 = Chart.AxisX.Convert(x + stepX);
                        var y2 = Chart.AxisY.Convert(y + stepY);
                        // With no scale, the fill is not set for the cell, so the previous fill
                        // stays in effect.
                        if (scale != null)
                        {
                            engine.SetFill(scale.Convert(data[i, j]));
                        }
                        engine.SetStroke(null);
                        // One pixel is added on each side so neighbouring cells meet with no seams
                        // after rounding.
                        var r = new _Rect(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1) + 1, Math.Abs(y2 - y1) + 1);
                        engine.DrawRect(r.Left, r.Top, r.Width, r.Height);

                        (Chart as IHitTester).Add(r, seriesIndex, j * rowCount + i, x + 0.5 * stepX, y + 0.5 * stepY);
                    }
                }

                // clip
                engine.SetClipRect(null);
            }
        }

        /// <summary>
        /// Retrieves the array of values for a specified axis.
        /// </summary>
        /// <param name="dim">The axis dimenstion.</param>
        /// <returns>Array of values for axis dimension.</returns>
        public double[] GetValues(int dim)
        {
            var data = Data;
            if (data != null)
            {
                // The ranges follow RenderData: rows lie along x unless the chart is rotated.
                bool rotated = Chart != null && Chart.IsRotated();
                if (dim == 0)
                {
                    return new double[] { _hmap.StartX, data.GetLength(rotated ? 1 : 0) * _hmap.StepX + _hmap.StartX };
                }
                if (dim == 1)
                {
                    return new double[] { _hmap.StartY, data.GetLength(rotated ? 0 : 1) * _hmap.StepY + _hmap.StartY };
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the data value by index. The index in one-dimensional array.
        /// </summary>
        /// <param name="i">The value index.</param>
        /// <returns>Value by given indec.</returns>
        public object GetItem(int i)
        {
            var data = Data;
            if (data != null)
            {
                int rowCount = data.GetLength(0), colCount = data.GetLength(1);
                if (i >= 0 && i < rowCount * colCount)
                {
                    // The index is decoded column-major; for example, with 3 rows, index 7 is
                    // column 2, row 1.
                    int col = i / rowCount, row = i % rowCount;
                    return data[row, col];
                }
            }
            return null;
        }

        public int GetLegendItemLength()
        {
            if (LegendItemsProvider == null)
            {
                return 0;
            }
            return LegendItemsProvider.GetLegendItemLength();
        }

        public string GetLegendItemName(int index)
        {
            if (LegendItemsProvider == null)
            {
                return null;
            }
            return LegendItemsProvider.GetLegendItemName(index);
        }

        public _Style GetLegendItemStyle(int index)
        {
            if (LegendItemsProvider == null)
            {
                return null;
            }
            return LegendItemsProvider.GetLegendItemStyle(index);
        }

        public List<IAxis> GetAxes()
        {
            var ca = _hmap.ColorScale != null ? _hmap.ColorScale.Axis : null;
            if (ca != null)
            {
                ca.Chart = Chart;
                return new List<IAxis> { ca };
            }
            return null;
        }
    }
}
