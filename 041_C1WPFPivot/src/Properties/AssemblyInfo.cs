using System.Runtime.CompilerServices;

#if NETFRAMEWORK
[assembly: System.Windows.ThemeInfo(System.Windows.ResourceDictionaryLocation.None, System.Windows.ResourceDictionaryLocation.SourceAssembly)]
// The panel's field template (FlexPivotPanel.GetDefaultItemsTemplate) names this assembly's types under this namespace.
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.veltenor.com/winfx/2006/xaml", "C1.WPF.Pivot")]
#endif
[assembly: InternalsVisibleTo("C1.WPF.Pivot.Tests")]
