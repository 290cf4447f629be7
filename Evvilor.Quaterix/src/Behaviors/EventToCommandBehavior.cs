/*
 * Bridges an event of a view to an ICommand. On attach it looks up the event named by EventName
 * through reflection, builds a delegate of that event's own handler type that points at OnEvent,
 * and subscribes it; detaching removes that same delegate. The behavior also mirrors the view's
 * BindingContext so that bindings on Command and CommandParameter resolve against the view's data.
 * EventName is read only once, in OnAttachedTo, so it must be set before the behavior is attached.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Evvilor.Quaterix.Behaviors
{
    /// <summary>
    /// Runs Command when the attached view raises the event named EventName. The parameter is
    /// CommandParameter when set, else the event's arguments.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        /// <summary>
        /// These fields are set in OnAttachedTo and kept so that OnDetachingFrom removes exactly
        /// the delegate that was added; a second attach overwrites them, so one instance serves one
        /// view at a time.
        /// </summary>
        View associatedObject;
        EventInfo eventInfo;
        Delegate handler;

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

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

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            associatedObject = bindable;
            // The behavior binds against the view's binding context, following its changes.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;

            // A name that the view's type lacks throws here, so attaching fails at once instead of
            // silently never firing.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName) ?? throw new ArgumentException($"No event {EventName} on {bindable.GetType().Name}");
            var method = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
            // OnEvent takes (object, object), so by parameter contravariance the delegate fits any
            // handler with a sender and one reference-type argument, such as
            // EventHandler<TextChangedEventArgs>.
            handler = method.CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            eventInfo?.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            associatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = associatedObject.BindingContext;
        }

        void OnEvent(object sender, object eventArgs)
        {
            // A set CommandParameter wins over the event data; with none set, an ItemTapped event
            // passes its ItemTappedEventArgs. A null Command is ignored.
            var parameter = CommandParameter ?? eventArgs;
            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
