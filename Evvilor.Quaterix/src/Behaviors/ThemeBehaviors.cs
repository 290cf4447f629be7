using Xamarin.Forms;

namespace Evvilor.Quaterix.Behaviors
{
    /// <summary>
    /// Gives a label the theme's text colour, following the theme when its keys change.
    /// </summary>
    public class ThemeLabelBehavior : Behavior<Label>
    {
        protected override void OnAttachedTo(Label bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.SetDynamicResource(Label.TextColorProperty, "Gray-900");
        }
    }

    /// <summary>
    /// Gives a button the theme's text and background colours.
    /// </summary>
    public class ThemeButtonBehavior : Behavior<Button>
    {
        protected override void OnAttachedTo(Button bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.SetDynamicResource(Button.TextColorProperty, "Gray-900");
            bindable.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
        }
    }
}
