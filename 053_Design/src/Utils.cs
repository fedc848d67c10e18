/*
 * Extension that reflectively builds an empty List<T> whose T is a runtime Type.
 */
using System;
using System.Collections.Generic;

static class Utils
{
    internal static object CreateListOfType(this Type type)
    {
        return Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
    }
}
