// Stand-in for Prism.Wpf's XAML namespace mapping: xmlns:prism="http://prismlibrary.com/".
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.DryIoc")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsPrefix("http://prismlibrary.com/", "prism")]
