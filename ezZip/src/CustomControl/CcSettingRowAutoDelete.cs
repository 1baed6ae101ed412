using System.Windows;
using Fenravik.Core.Foundation.CustomControls;

namespace ezZip.CustomControl;

/// <summary>
/// The auto-delete row: its switch, and the buttons that open the period, except-folder,
/// except-keyword and schedule dialogs through the settings view model's commands.
/// </summary>
internal sealed class CcSettingRowAutoDelete : CoreBaseSettingRow
{
    static CcSettingRowAutoDelete() => DefaultStyleKeyProperty.OverrideMetadata(typeof(CcSettingRowAutoDelete), new FrameworkPropertyMetadata(typeof(CcSettingRowAutoDelete)));
}
