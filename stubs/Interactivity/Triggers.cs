// Replacement of System.Windows.Interactivity's triggers and trigger actions (the library is
// not served here): a trigger runs its actions when something happens, an EventTrigger when an
// event of its source (the element, or the SourceObject) is raised.
using System.Reflection;
using System.Windows.Input;
using System.Windows.Markup;

namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : Freezable, IAttachedObject
    {
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        /// <param name="parameter">What the trigger passes on: for an EventTrigger, the event args.</param>
        protected internal abstract void Invoke(object parameter);

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        public new T AssociatedObject => (T)base.AssociatedObject;
    }

    [ContentProperty("Actions")]
    public abstract class TriggerBase : Freezable, IAttachedObject
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly(
            "Actions", typeof(TriggerActionCollection), typeof(TriggerBase), new PropertyMetadata(null));

        public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;

        protected TriggerBase()
        {
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions => (TriggerActionCollection)GetValue(ActionsProperty);

        public DependencyObject AssociatedObject { get; private set; }

        /// <summary>
        /// Attaching a trigger that is already attached to another element only replaces
        /// AssociatedObject here, whereas the library throws InvalidOperationException.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            Actions.Attach(dependencyObject);
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            Actions.Detach();
            AssociatedObject = null;
        }

        protected void InvokeActions(object parameter)
        {
            // Every action runs here, whereas the library first raises PreviewInvoke, which can
            // cancel the run, and skips each action whose IsEnabled is false.
            foreach (var action in Actions)
            {
                action.Invoke(parameter);
            }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty EventNameProperty = DependencyProperty.Register(
            "EventName", typeof(string), typeof(EventTrigger), new PropertyMetadata("Loaded", OnSourceChanged));

        /// <summary>
        /// The object whose event is heard; when it is not set, the element the trigger is attached to.
        /// </summary>
        public static readonly DependencyProperty SourceObjectProperty = DependencyProperty.Register(
            "SourceObject", typeof(object), typeof(EventTrigger), new PropertyMetadata(OnSourceChanged));

        private static readonly MethodInfo OnEventMethod =
            typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);

        private object _source;
        private EventInfo _event;
        private Delegate _handler;

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public object SourceObject
        {
            get { return GetValue(SourceObjectProperty); }
            set { SetValue(SourceObjectProperty, value); }
        }

        protected virtual string GetEventName() => EventName;

        protected override void OnAttached()
        {
            Subscribe();
        }

        protected override void OnDetaching()
        {
            Unsubscribe();
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (EventTrigger)d;
            if (trigger.AssociatedObject != null)
            {
                trigger.Unsubscribe();
                trigger.Subscribe();
            }
        }

        private void Subscribe()
        {
            _source = ReadLocalValue(SourceObjectProperty) == DependencyProperty.UnsetValue ? AssociatedObject : SourceObject;
            if (_source == null)
            {
                return;
            }
            _event = _source.GetType().GetEvent(GetEventName());
            if (_event == null)
            {
                throw new InvalidOperationException($"{_source.GetType().Name} has no event {GetEventName()}.");
            }
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, OnEventMethod);
            _event.AddEventHandler(_source, _handler);
        }

        private void Unsubscribe()
        {
            if (_handler != null)
            {
                _event.RemoveEventHandler(_source, _handler);
            }
            _source = null;
            _event = null;
            _handler = null;
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }

    /// <summary>
    /// Runs the Command with the CommandParameter, or with the event args when no parameter is
    /// given, if the command can execute.
    /// </summary>
    public class InvokeCommandAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(InvokeCommandAction));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter", typeof(object), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        protected internal override void Invoke(object parameter)
        {
            // Falling back to the event args is this stub's own rule, whereas the library's
            // InvokeCommandAction passes CommandParameter, even when it is null, to CanExecute and
            // Execute, and does nothing while no element is attached.
            var commandParameter = CommandParameter ?? parameter;
            if (Command != null && Command.CanExecute(commandParameter))
            {
                Command.Execute(commandParameter);
            }
        }
    }
}
