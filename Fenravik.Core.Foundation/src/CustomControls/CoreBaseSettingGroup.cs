/*
 * Defines a style-only control: its look comes from a resource keyed by its own type, set as the
 * default style key and as a dynamic style reference.
 */
using System.Windows;
using System.Windows.Controls;

namespace Fenravik.Core.Foundation.CustomControls;

public class CoreBaseSettingGroup : Control
{
    public CoreBaseSettingGroup()
    {
        SetResourceReference(StyleProperty, typeof(CoreBaseSettingGroup));
    }

    static CoreBaseSettingGroup()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(CoreBaseSettingGroup),
            new FrameworkPropertyMetadata(typeof(CoreBaseSettingGroup)));
    }
}
