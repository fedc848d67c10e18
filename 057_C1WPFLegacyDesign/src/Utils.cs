/*
 * Defines a host-kind enum and a helper that builds an empty List<T> for a run-time type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.DesignTools.Extensibility;

namespace C1.WPF.Legacy.Design
{
	internal enum HostType
	{
		Expression,
		VisualStudio
	}

	static class Utils
	{
		internal static object CreateListOfType(this Type type)
		{
			Type genericListType = typeof(List<>);
			// For example, typeof(int) yields List<int>, returned as object.
			Type constructedListType = genericListType.MakeGenericType(type);
			object theList = Activator.CreateInstance(constructedListType);
			return theList;
		}

	}
}
