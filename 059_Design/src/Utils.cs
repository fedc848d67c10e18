using System;
using System.Collections.Generic;

/// <summary>
/// Extensions and Utilities not belong to other group.
/// </summary>
internal static class Utils
{
    /// <summary>
    /// Creates a list of the specified type.
    /// </summary>
    /// <param name="type">The type of item.</param>
    /// <returns>An empty list of the specified type.</returns>
    internal static object CreateListOfType(this Type type)
    {
        // The result is typed as object because the item type is known only at run time, so
        // callers cast it or use it through the non-generic IList interface.
        return Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
    }
}
