/*
 * Fills the hotkey row's combo box with the selectable keys after the template is applied,
 * building the key list once and reusing it afterwards.
 */
using Fenravik.Core.Wpf.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Fenravik.Core.Foundation.CustomControls;

[TemplatePart(Name = ComboPartName, Type = typeof(ComboBox))]
public sealed class CoreSettingRowHotkey : CoreBaseSettingRow
{
    private const string ComboPartName = "PART_Combo";


    static CoreSettingRowHotkey()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(CoreSettingRowHotkey),
            new FrameworkPropertyMetadata(typeof(CoreSettingRowHotkey)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        if (GetContentChild(ComboPartName) is ComboBox combo)
        {
            // Assigning ItemsSource on every template application is harmless because the same
            // cached list comes back each time.
            combo.ItemsSource = GetCalculatedItemsSource();
        }
    }


    /// <summary>
    /// Static, so every instance shares one list, built on the first call.
    /// </summary>
    private static List<CoreComboBoxItemModel>? _keys;
    private List<CoreComboBoxItemModel> GetCalculatedItemsSource()
    {
        if (_keys == null)
        {
            List<CoreComboBoxItemModel> comboItems = [];
            // Digit keys are labeled by their offset from Key.D0; Key.D5 gives 5, so the label is
            // "5" rather than "D5".
            for (Key key = Key.D0; key <= Key.D9; key++)
            {
                comboItems.Add(new CoreComboBoxItemModel(key, ((int)key - (int)Key.D0).ToString()));
            }
            // These loops rely on the Key enum keeping A to Z and F1 to F12 contiguous. This
            // yields 48 items in total: ten digits, then the letters, then the function keys.
            for (Key key = Key.A; key <= Key.Z; key++)
            {
                comboItems.Add(new CoreComboBoxItemModel(key, key.ToString()));
            }
            for (Key key = Key.F1; key <= Key.F12; key++)
            {
                comboItems.Add(new CoreComboBoxItemModel(key, key.ToString()));
            }
            _keys = comboItems;
        }
        return _keys;
    }
}
