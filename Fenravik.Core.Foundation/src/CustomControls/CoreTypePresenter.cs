/*
 * Shows a new instance of the type in SourceType as content, giving a created element the
 * presenter's data context; clearing the type clears the content.
 */
namespace Fenravik.Core.Foundation.CustomControls;

public class CoreTypePresenter : ContentControl
{
    public static readonly DependencyProperty SourceTypeProperty =
        DependencyProperty.Register(
            nameof(SourceType),
            typeof(Type),
            typeof(CoreTypePresenter),
            new PropertyMetadata(null, OnSourceTypeChanged));

    public Type? SourceType
    {
        get => (Type?)GetValue(SourceTypeProperty);
        set => SetValue(SourceTypeProperty, value);
    }

    private static void OnSourceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        CoreTypePresenter ctp = (CoreTypePresenter)d;

        if (e.NewValue is Type type)
        {
            object instance = Activator.CreateInstance(type);

            if (instance is FrameworkElement fe)
            {
                // This local value fixes the element to the presenter's current data context, so
                // later changes to the presenter's DataContext do not reach it.
                fe.DataContext = ctp.DataContext;
            }

            ctp.Content = instance;
        }
        else
        {
            ctp.Content = null;
        }
    }
}
