/*
 * Extension that builds an empty List<T> for a Type known only at run time, returned as object.
 */
using System;
using System.Collections.Generic;

internal static class Utils
{
    internal static object CreateListOfType(this Type type)
    {
        Type listType = typeof(List<>);
        Type elementType = listType.MakeGenericType(new[] { type });
        var list = Activator.CreateInstance(elementType);
        return list;
    }
}
