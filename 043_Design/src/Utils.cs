using System;
using System.Collections.Generic;

/// <summary>
/// The class to provide common methods.
/// </summary>
internal static class Utils
{
    /// <summary>
    /// Builds an empty List&lt;T&gt; for a runtime element type, e.g. typeof(int) yields a new
    /// List&lt;int&gt; typed as object.
    /// </summary>
    internal static object CreateListOfType(this Type type)
    {
        Type listType = typeof(List<>);
        Type constructedListType = listType.MakeGenericType(type);
        var instance = Activator.CreateInstance(constructedListType);

        return instance;
    }
}
