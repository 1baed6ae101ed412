/*
 * Provides an attached property that works as a trigger: bind it to any value, and a ScrollViewer
 * jumps to the top each time that value changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Fenravik.Core.Wpf.Behaviors;

public static class ScrollBehavior
{
    public static readonly DependencyProperty AutoScrollToTopOnProperty =
        DependencyProperty.RegisterAttached(
            "AutoScrollToTopOn",
            typeof(object),
            typeof(ScrollBehavior),
            new PropertyMetadata(null, OnAutoScrollToTopOnChanged));

    public static object GetAutoScrollToTopOn(DependencyObject obj)
        => obj.GetValue(AutoScrollToTopOnProperty);

    public static void SetAutoScrollToTopOn(DependencyObject obj, object value)
        => obj.SetValue(AutoScrollToTopOnProperty, value);

    /// <summary>
    /// WPF calls this only when the new value differs from the old one, so setting an equal value
    /// does not scroll. Elements other than a ScrollViewer are ignored.
    /// </summary>
    private static void OnAutoScrollToTopOnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ScrollViewer scrollViewer)
        {
            scrollViewer.ScrollToTop();
        }
    }
}
