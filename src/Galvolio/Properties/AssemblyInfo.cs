using System.Runtime.CompilerServices;
using System.Windows;

// The default styles of the controls live in Themes/Generic.xaml of this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

[assembly: InternalsVisibleTo("Galvolio.Tests")]
