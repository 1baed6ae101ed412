namespace Fenravik.Core.Foundation.CustomControls;

/// <summary>
/// <para> Model: <see cref="CoreSettingItemComponent"/> </para>
/// <para> DataContext Source: <see cref="CoreBaseSettingRow.DataContext"/> (inherited from <see cref="CoreBaseSettingRow"/>) </para>
/// <para> Value: <see cref="CoreSettingItemComponent.Value"/> </para>
/// </summary>
public sealed class CoreSettingRowTextBox : CoreBaseSettingRow
{
    /// <summary>
    /// Points the default style key at this type so its own template from the theme is used.
    /// </summary>
    static CoreSettingRowTextBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CoreSettingRowTextBox), new FrameworkPropertyMetadata(typeof(CoreSettingRowTextBox)));
    }
}
