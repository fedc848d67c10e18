/*
 * Finds the element type of an enumerable type by searching the type, its interfaces and its base
 * classes for a constructed IEnumerable<T> and returning its T; GetItemType checks with
 * IsEnumerableType first, then repeats the same search to get that interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace C1.Scaffolder.Extensions
{
  /// <summary>
  /// Provides extension methods for Type. This methods is ported from MVC5 (File:- {path}\Microsoft ASP.NET MVC {version}\Tools\Microsoft.VisualStudio.Web.Mvc.Extensions\TypeExtensions.cs)
  /// </summary>
  internal static class TypeExtension
  {
    public static Type GetItemType(this Type enumerableType)
    {
      if (!enumerableType.IsEnumerableType())
      {
        return null;
      }
      var enumerableInterface = FindGenericType(typeof(IEnumerable<>), enumerableType);
      if (enumerableInterface == null)
      {
        return null;
      }
      // For List<int>, the search reaches IEnumerable<int> through the interfaces, so int is
      // returned.
      return enumerableInterface
          .GetGenericArguments()
          .FirstOrDefault();
    }

    private static bool IsEnumerableType(this Type enumerableType)
    {
      return FindGenericType(typeof(IEnumerable<>), enumerableType) != null;
    }

    private static Type FindGenericType(Type definition, Type type)
    {
      // The loop climbs base classes, stopping at object or at the top of the chain.
      while (type != null && type != typeof(object))
      {
        if (type.IsGenericType && type.GetGenericTypeDefinition() == definition)
        {
          return type;
        }
        if (definition.IsInterface)
        {
          // Each interface is searched recursively, so a match that is only reached through an
          // inherited interface is still found.
          var itfType = type.GetInterfaces().Select(i => FindGenericType(definition, i)).FirstOrDefault(t => t != null);
          if (itfType != null)
          {
            return itfType;
          }
        }
        type = type.BaseType;
      }
      return null;
    }
  }
}
