/*
 * Defines a control whose single PageContent property holds arbitrary content, leaving all of its
 * appearance to a style resource keyed by its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Fenravik.Core.Foundation.CustomControls;

public class CoreBaseSettingPage : Control
{
    public static readonly DependencyProperty PageContentProperty = DependencyProperty.Register(nameof(PageContent), typeof(object), typeof(CoreBaseSettingPage), new PropertyMetadata(null));

    public object PageContent
    {
        get => GetValue(PageContentProperty);
        set => SetValue(PageContentProperty, value);
    }

    public CoreBaseSettingPage()
    {
        // A dynamic resource reference is used, so if that resource is replaced later the control
        // picks up the new style.
        SetResourceReference(StyleProperty, typeof(CoreBaseSettingPage));
    }
}
