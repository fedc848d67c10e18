/*
 * Builds a new empty List<T> through reflection, with T chosen at runtime, returned as object.
 */
using System;
using System.Collections.Generic;

static class Utils
{
    internal static object CreateListOfType(this Type type)
    {
        return Activator.CreateInstance(typeof(List<>).MakeGenericType(new[] { type }));
    }
}
