using System.Runtime.CompilerServices;

#if NETFRAMEWORK
[assembly: System.Windows.ThemeInfo(System.Windows.ResourceDictionaryLocation.None, System.Windows.ResourceDictionaryLocation.SourceAssembly)]
#endif
[assembly: InternalsVisibleTo("C1.WPF.DataPager.Tests")]
[assembly: InternalsVisibleTo("Examples.Net")]
