/*
 * Adds an extension that creates an empty List<T> for a runtime Type, returned as object.
 */
using System;
using System.Collections.Generic;

internal static class Utils
{
    #region Reflection extensions
    internal static object CreateListOfType(this Type type)
    {
        var genericList = typeof(List<>).MakeGenericType(type);
        return Activator.CreateInstance(genericList);
    }
    #endregion
}
