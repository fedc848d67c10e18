/*
 * Builds an empty List<T> at run time for a Type held only as a value, and returns it typed as
 * object.
 */
using System;
using System.Collections.Generic;

internal static class Utils
{
    internal static object CreateListOfType(this Type type)
    {
        Type listGeneric = typeof(List<>);
        Type genericType = listGeneric.MakeGenericType(new Type[] { type });
        var instance = Activator.CreateInstance(genericType);
        return instance;
    }
}
