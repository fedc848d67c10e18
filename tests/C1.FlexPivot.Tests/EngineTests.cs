using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using C1.FlexPivot;
using Xunit;

public class EngineTests
{
    /// <summary>
    /// Six source rows: East/Apples 10 (2020) and 20 (2021), East/Pears 5 (2020), West/Apples 7
    /// (2021), and West/Pears 3 and 1 (both 2021). The grand total is 46. The fields are added
    /// between BeginUpdate and EndUpdate so the table is built once, with the full layout.
    /// </summary>
    static C1FlexPivotEngine Engine()
    {
        var t = new DataTable();
        t.Columns.Add("Region", typeof(string));
        t.Columns.Add("Product", typeof(string));
        t.Columns.Add("Year", typeof(int));
        t.Columns.Add("Sales", typeof(double));
        t.Rows.Add("East", "Apples", 2020, 10.0);
        t.Rows.Add("East", "Apples", 2021, 20.0);
        t.Rows.Add("East", "Pears", 2020, 5.0);
        t.Rows.Add("West", "Apples", 2021, 7.0);
        t.Rows.Add("West", "Pears", 2021, 3.0);
        // This row repeats the previous row's key, so West/Pears/2021 sums two rows (3 + 1 = 4)
        // and counts 2.
        t.Rows.Add("West", "Pears", 2021, 1.0);
        var engine = new C1FlexPivotEngine { DataSource = t.DefaultView, ShowKeyColumns = false };
        engine.BeginUpdate();
        engine.RowFields.Add("Region");
        engine.RowFields.Add("Product");
        engine.ColumnFields.Add("Year");
        engine.ValueFields.Add("Sales");
        engine.EndUpdate();
        return engine;
    }

    // The cell of the row whose key is rowKey and the column whose key is colKey.
    static object Cell(C1FlexPivotEngine e, object[] rowKey, object[] colKey)
    {
        // Single throws unless exactly one row and one column carry the key. An empty key matches
        // only the grand total.
        var row = e.FlexPivotTable.Rows.Cast<DataRow>().Single(r => e.GetFlexPivotKey(r).Values.SequenceEqual(rowKey));
        var col = e.FlexPivotTable.Columns.Cast<DataColumn>().Single(c => e.GetFlexPivotKey(c).Values.SequenceEqual(colKey));
        return row[col];
    }

    /// <summary>
    /// The empty key, which selects a grand total row or column.
    /// </summary>
    static readonly object[] All = new object[0];

    [Fact]
    public void SumsPerKeyWithSubtotalsAndGrandTotals()
    {
        var e = Engine();
        e.ShowTotalsRows = ShowTotals.Subtotals;
        // rows: East/Apples, East/Pears, East subtotal, West/Apples, West/Pears, West subtotal, grand total
        Assert.Equal(7, e.FlexPivotTable.Rows.Count);
        Assert.Equal(3, e.FlexPivotTable.Columns.Count); // 2020, 2021, total
        Assert.Equal(20.0, Cell(e, new object[] { "East", "Apples" }, new object[] { 2021 }));
        // West sold no Apples in 2020, so the cell is DBNull rather than 0.
        Assert.Equal(DBNull.Value, Cell(e, new object[] { "West", "Apples" }, new object[] { 2020 }));
        // East subtotal: 10 + 20 + 5 = 35.
        Assert.Equal(35.0, Cell(e, new object[] { "East" }, All));
        Assert.Equal(4.0, Cell(e, new object[] { "West", "Pears" }, new object[] { 2021 }));
        Assert.Equal(46.0, Cell(e, All, All));
        // The two region subtotals and the grand total. There is one column field, so the grand
        // total is the only total column.
        Assert.Equal(3, e.GetTotalRows().Count);
        Assert.Single(e.GetTotalColumns());
        // Rows[4] is West/Pears, after East/Apples, East/Pears, the East subtotal and West/Apples.
        // Columns[1] is 2021. The detail is the two source rows 3 and 1.
        Assert.Equal(2, e.GetDetail(e.FlexPivotTable.Rows[4], e.FlexPivotTable.Columns[1]).Count);
        Assert.Equal("Sales by Region, Product and Year", e.GetViewTitle());

        e.ShowTotalsRows = ShowTotals.None;
        e.ShowTotalsColumns = ShowTotals.None;
        // Only the four Region/Product pairs and the two years remain.
        Assert.Equal(4, e.FlexPivotTable.Rows.Count);
        Assert.Equal(2, e.FlexPivotTable.Columns.Count);
    }

    [Fact]
    public void CountsAndWeightedAverages()
    {
        var e = Engine();
        e.ValueFields[0].Subtotal = Subtotal.Count;
        Assert.Equal(2, Cell(e, new object[] { "West", "Pears" }, new object[] { 2021 }));
        Assert.Equal(6, Cell(e, All, All));
        e.ValueFields[0].Subtotal = Subtotal.Average;
        // Plain average: 46 over 6 rows, compared to 9 decimal places.
        Assert.Equal(46.0 / 6, (double)Cell(e, All, All), 9);
        e.ValueFields[0].WeightField = e.Fields["Year"];
        // The sum of sales times year over the sum of years. The denominator equals 2 * 2020 + 4 *
        // 2021, the six weights.
        double weighted = (10 * 2020 + 20 * 2021 + 5 * 2020 + 7 * 2021 + 3 * 2021 + 1 * 2021) / (3 * 2020.0 + 4 * 2021 - 2020);
        Assert.Equal(weighted, (double)Cell(e, All, All), 9);
    }

    [Fact]
    public void FiltersByValuesAndConditions()
    {
        var e = Engine();
        e.Fields["Region"].Filter.ShowValues = new object[] { "West" };
        // West only: 7 + 3 + 1 = 11.
        Assert.Equal(11.0, Cell(e, All, All));
        // Ordered by key descending, West (shown) comes before East (hidden).
        Assert.Equal(new[] { true, false }, e.Fields["Region"].Filter.GetListBoxValues().OrderByDescending(p => p.Key).Select(p => p.Value));

        var sales = e.Fields["Sales"].Filter;
        var edited = sales.Clone();
        edited.Condition1.Operator = ConditionOperator.GreaterOrEqual;
        edited.Condition1.Parameter = "3";
        edited.Condition2.Operator = ConditionOperator.Less;
        edited.Condition2.Parameter = "7";
        edited.AndConditions = true;
        Assert.Equal(11.0, Cell(e, All, All)); // a clone changes nothing until copied back
        sales.Copy(edited);
        // AND keeps West values in [3, 7): only 3.
        Assert.Equal(3.0, Cell(e, All, All));
        edited.AndConditions = false;
        sales.Copy(edited);
        // With OR, every West value passes one of the two conditions, so the total is back to 11.
        Assert.Equal(11.0, Cell(e, All, All));

        e.Fields["Region"].Filter.Clear();
        e.Fields["Product"].Filter.Condition1.Operator = ConditionOperator.BeginsWith;
        // "Pears" matches the lower-case "pe": 5 + 3 + 1 = 9.
        e.Fields["Product"].Filter.Condition1.Parameter = "pe";
        sales.Clear();
        // The condition was set on the live filter, and Update is called before the table is read.
        e.Update();
        Assert.Equal(9.0, Cell(e, All, All));
    }

    [Fact]
    public void ViewDefinitionRoundTripsToTheSameResults()
    {
        var e = Engine();
        e.ShowTotalsRows = ShowTotals.Subtotals;
        e.Fields["Sales"].Format = "N1";
        // Pears in 2021 only: West/Pears 3 + 1 = 4. East/Pears is dropped because its only row is
        // 2020.
        e.Fields["Product"].Filter.ShowValues = new object[] { "Pears" };
        e.Fields["Year"].Filter.Condition1.Operator = ConditionOperator.Equal;
        e.Fields["Year"].Filter.Condition1.Parameter = 2021;
        e.Update();
        var xml = new StringWriter();
        using (var w = XmlWriter.Create(xml, C1FlexPivotEngine.GetXmlWriterSettings()))
            e.WriteXml(w);

        var copy = Engine();
        // The copy starts from a different layout, so matching results can only come from the XML.
        copy.RowFields.Clear();
        using (var r = XmlReader.Create(new StringReader(xml.ToString())))
            copy.ReadXml(r);
        Assert.Equal(e.ViewDefinition, copy.ViewDefinition);
        Assert.Equal(ShowTotals.Subtotals, copy.ShowTotalsRows);
        Assert.Equal(new object[] { "Pears" }, copy.Fields["Product"].Filter.ShowValues);
        Assert.Equal(e.FlexPivotTable.Rows.Count, copy.FlexPivotTable.Rows.Count);
        Assert.Equal(4.0, Cell(copy, All, All));
        Assert.Equal(Cell(e, new object[] { "West" }, All), Cell(copy, new object[] { "West" }, All));
    }
}
