// Stand-in for Telerik UI for WPF (not served here): the XAML namespace and theme lookup of the stand-in assembly.
using System.Windows;
using System.Windows.Markup;

// RadNumericUpDown's default template lives in Themes/Generic.xaml of this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

// Views write xmlns:telerik="http://schemas.telerik.com/2008/xaml/presentation".
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.DragDrop")]
