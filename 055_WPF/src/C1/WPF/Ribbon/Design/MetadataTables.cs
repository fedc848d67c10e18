using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;

namespace C1.WPF.Ribbon.Design
{
}
