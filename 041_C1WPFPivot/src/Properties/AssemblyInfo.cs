using System.Windows;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
// The panel's field template (FlexPivotPanel.GetDefaultItemsTemplate) names this assembly's types under this namespace.
[assembly: XmlnsDefinition("http://schemas.veltenor.com/winfx/2006/xaml", "C1.WPF.Pivot")]
