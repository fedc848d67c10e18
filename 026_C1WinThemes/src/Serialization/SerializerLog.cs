using System.Collections.Generic;
using System.Security.Permissions;
namespace C1.Win.Themes.Serialization {
  /// <summary>
  /// A SerializerLog is a collection of <see cref="SerializerLogItem" />.
  /// </summary>
  public class SerializerLog : List<SerializerLogItem> {
  }
}
