// Replacement of Prism's Prism.Interactivity.PopupWindowAction and
// Prism.Interactivity.InteractionRequest.InteractionRequestTrigger (Prism is not served here):
// in XAML, an InteractionRequestTrigger bound to a view model's InteractionRequest runs a
// PopupWindowAction, which shows the WindowContent in a window for each request raised.
using System.Windows;
using System.Windows.Interactivity;
using Prism.Interactivity.InteractionRequest;

namespace Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// An EventTrigger on the Raised event of its SourceObject, an InteractionRequest.
    /// </summary>
    public class InteractionRequestTrigger : System.Windows.Interactivity.EventTrigger
    {
        protected override string GetEventName() => nameof(IInteractionRequest.Raised);
    }
}

namespace Prism.Interactivity
{
    public class PopupWindowAction : TriggerAction<FrameworkElement>
    {
        public static readonly DependencyProperty WindowContentProperty = DependencyProperty.Register(
            "WindowContent", typeof(FrameworkElement), typeof(PopupWindowAction));

        public static readonly DependencyProperty IsModalProperty = DependencyProperty.Register(
            "IsModal", typeof(bool), typeof(PopupWindowAction));

        public static readonly DependencyProperty WindowStyleProperty = DependencyProperty.Register(
            "WindowStyle", typeof(Style), typeof(PopupWindowAction));

        public FrameworkElement WindowContent
        {
            get { return (FrameworkElement)GetValue(WindowContentProperty); }
            set { SetValue(WindowContentProperty, value); }
        }

        public bool IsModal
        {
            get { return (bool)GetValue(IsModalProperty); }
            set { SetValue(IsModalProperty, value); }
        }

        public Style WindowStyle
        {
            get { return (Style)GetValue(WindowStyleProperty); }
            set { SetValue(WindowStyleProperty, value); }
        }

        /// <summary>
        /// Shows a window over the request's notification (its DataContext) with the WindowContent,
        /// or the notification's Content when there is none. The content and its view model, when
        /// IInteractionRequestAware, get the notification and the action that closes the window;
        /// the request's callback runs when the window has closed.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            if (!(parameter is InteractionRequestedEventArgs args))
            {
                return;
            }
            var owner = Window.GetWindow(AssociatedObject);
            var window = new Window
            {
                Style = WindowStyle,
                Owner = owner,
                WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                DataContext = args.Context,
                Title = args.Context.Title,
                Content = WindowContent ?? args.Context.Content,
            };
            if (WindowStyle == null)
            {
                window.SizeToContent = SizeToContent.WidthAndHeight;
            }
            foreach (var target in new[] { window.Content, (window.Content as FrameworkElement)?.DataContext })
            {
                if (target is IInteractionRequestAware aware)
                {
                    aware.Notification = args.Context;
                    aware.FinishInteraction = window.Close;
                }
            }
            window.Closed += (sender, e) =>
            {
                // The same WindowContent is shown again by the next request.
                window.Content = null;
                args.Callback?.Invoke();
            };
            if (IsModal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }
    }
}
