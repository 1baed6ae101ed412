using System.Windows;
using Fenravik.Core.Foundation.CustomControls;

namespace ezZip.CustomControl;

/// <summary>
/// The double-click row: a choice between extracting an archive and opening it.
/// </summary>
internal sealed class CcSettingRowArchiveFileClick : CoreBaseSettingRow
{
    static CcSettingRowArchiveFileClick() => DefaultStyleKeyProperty.OverrideMetadata(typeof(CcSettingRowArchiveFileClick), new FrameworkPropertyMetadata(typeof(CcSettingRowArchiveFileClick)));
}
