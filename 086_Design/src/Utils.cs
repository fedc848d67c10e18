/*
 * Creates an empty List<T> for a run-time Type, returned as object.
 */
using System;
using System.Collections.Generic;

internal static class Utils
{
    internal static Object CreateListOfType(this Type type) {
        return Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
    }
}
