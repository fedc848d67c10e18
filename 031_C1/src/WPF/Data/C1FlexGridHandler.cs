namespace C1.WPF.Data
{
    /// <summary>
    /// The typed handler of C1.WPF.FlexGrid.C1FlexGrid: its vertical scroll bar scrolls by rows too, so it finds the
    /// rows in view as <see cref="C1DataGridHandler"/> does.
    /// </summary>
    public class C1FlexGridHandler : C1DataGridHandler
    {
    }
}
