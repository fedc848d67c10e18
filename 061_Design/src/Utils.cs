/*
 * Builds an empty generic List whose element type is given only at runtime, through reflection.
 */
using System;

static class Utils
{
    internal static object CreateListOfType(this Type type)
    {
        return Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(type));
    }
}
