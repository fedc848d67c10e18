/*
 * Extension that builds an empty List<T> for a Type known only at runtime and returns it as
 * Object.
 */
using System;
using System.Collections.Generic;

internal static class Utils
{
    internal static Object CreateListOfType(this Type type)
    {
        return Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
    }
}
