// Replacement of Prism's XAML namespace (Prism is not served here): xmlns:prism="http://prismlibrary.com/".
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Interactivity")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Interactivity.InteractionRequest")]
[assembly: XmlnsPrefix("http://prismlibrary.com/", "prism")]
