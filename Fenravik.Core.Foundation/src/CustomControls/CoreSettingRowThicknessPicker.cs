/*
 * Fills the thickness row's combo box with the choices held by the thickness picker attribute on
 * the bound setting item when the template is applied.
 */
namespace Fenravik.Core.Foundation.CustomControls;

/// <summary>
/// <para> Model: <see cref="CoreSettingItemComponent"/> </para>
/// <para> DataContext Source: <see cref="CoreBaseSettingRow.DataContext"/> (inherited from <see cref="CoreBaseSettingRow"/>) </para>
/// <para> Value: <see cref="CoreSettingItemComponent.Value"/> </para>
/// </summary>
[TemplatePart(Name = ComboPartName, Type = typeof(ComboBox))]
public sealed class CoreSettingRowThicknessPicker : CoreBaseSettingRow
{
    private const string ComboPartName = "PART_Combo";

    static CoreSettingRowThicknessPicker()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CoreSettingRowThicknessPicker),
            new FrameworkPropertyMetadata(typeof(CoreSettingRowThicknessPicker)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // A missing combo part, a data context that is not a setting item, or an item without the
        // attribute leaves the combo box as the template defines it.
        if (GetContentChild(ComboPartName) is ComboBox combo)
        {
            // The data context is read only here, so a later item does not refill the list.
            if (DataContext is CoreSettingItemComponent component)
            {
                var settingOption = component.GetAttribute<CoreSettingOptionThicknessPickerAttribute>();

                if (settingOption is null)
                {
                    return;
                }

                combo.ItemsSource = settingOption.ItemsSource;
            }
        }
    }
}
