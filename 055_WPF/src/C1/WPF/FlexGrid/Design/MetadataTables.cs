/*
 * Declares the global HostType enum with explicit values 0 and 1.
 */
using System.Windows;
using System.Windows.Controls;

internal enum HostType
{
    Expression = 0,
    VisualStudio = 1,
}

namespace C1.WPF.FlexGrid.Design
{
}
