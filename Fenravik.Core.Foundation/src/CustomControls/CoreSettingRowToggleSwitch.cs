namespace Fenravik.Core.Foundation.CustomControls;

/// <summary>
/// <para> Model: <see cref="CoreSettingItemComponent"/> </para>
/// <para> DataContext Source: <see cref="CoreBaseSettingRow.DataContext"/> (inherited from <see cref="CoreBaseSettingRow"/>) </para>
/// <para> Value: <see cref="CoreSettingItemComponent.Value"/> </para>
/// </summary>
public sealed class CoreSettingRowToggleSwitch : CoreBaseSettingRow
{
    /// <summary>
    /// Points the default style key at this type so the toggle switch row picks up its own theme
    /// template.
    /// </summary>
    static CoreSettingRowToggleSwitch()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CoreSettingRowToggleSwitch),
            new FrameworkPropertyMetadata(typeof(CoreSettingRowToggleSwitch)));
    }
}
