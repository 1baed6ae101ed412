/*
 * Adds no behavior to the base setting row; it only points the default style key at its own type,
 * so a separate template applies.
 */
using System.Windows;

namespace Fenravik.Core.Foundation.CustomControls;

public sealed class CoreSettingRowComboBox : CoreBaseSettingRow
{
    static CoreSettingRowComboBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(CoreSettingRowComboBox),
            new FrameworkPropertyMetadata(typeof(CoreSettingRowComboBox)));
    }
}
