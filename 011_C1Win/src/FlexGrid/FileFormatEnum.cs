namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the format of the file SaveGrid writes.
    /// </summary>
    public enum FileFormatEnum
    {
        TextComma,
        TextTab,
        TextCustom,
        Excel
    }
}
