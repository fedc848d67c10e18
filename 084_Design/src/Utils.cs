/*
 * Builds an empty generic list for a Type known only at runtime.
 */
using System;
using System.Collections.Generic;

static class Utils
{
    internal static object CreateListOfType(this Type type)
    {
        // For typeof(int), this creates a new List<int>, returned typed as object.
        return Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
    }
}
