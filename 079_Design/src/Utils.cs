using System;

/// <summary>
/// Utility methods and extensions.
/// </summary>
internal static class Utils
{
    #region ** extensions

    // create a list of the specified type
    internal static object CreateListOfType(this System.Type type)
    {
        // Returns the list as object because the element type is known only at runtime, so callers
        // must cast, e.g. typeof(int) gives a List<int>.
        return Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(type));
    }
    #endregion
}
