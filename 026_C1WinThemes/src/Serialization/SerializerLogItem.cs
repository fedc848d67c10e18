namespace C1.Win.Themes.Serialization {
  /// <summary>
  /// An entry of a <see cref="SerializerLog" />: a theme item whose value could not be read, and why.
  /// </summary>
  public class SerializerLogItem {
    /// <summary>
    /// Creates an entry for a theme item.
    /// </summary>
    public SerializerLogItem(ThemeItem item, string message) {
      Item = item;
      Message = message;
    }

    /// <summary>Gets the theme item.</summary>
    public ThemeItem Item { get; private set; }

    /// <summary>Gets the message.</summary>
    public string Message { get; private set; }
  }
}
