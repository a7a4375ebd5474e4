// Replacement of Prism's Prism.Mvvm.ViewModelLocator (Prism is not served here): in XAML,
// prism:ViewModelLocator.AutoWireViewModel="True" gives the view the view model registered for it.
using System.Windows;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
            "AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator), new PropertyMetadata(OnAutoWireViewModelChanged));

        public static bool? GetAutoWireViewModel(DependencyObject obj)
        {
            return (bool?)obj.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value)
        {
            obj.SetValue(AutoWireViewModelProperty, value);
        }

        private static void OnAutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Prism skips this wiring in the XAML designer; this stub wires the view model there
            // too.
            if ((bool?)e.NewValue == true)
            {
                ViewModelLocationProvider.AutoWireViewModelChanged(d, (view, viewModel) => ((FrameworkElement)view).DataContext = viewModel);
            }
        }
    }
}
