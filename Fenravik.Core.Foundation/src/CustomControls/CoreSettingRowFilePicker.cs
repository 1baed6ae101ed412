/*
 * Turns a setting row into a path picker. After the template is applied, it finds a button inside
 * the row's content templates and wires its click. The click reads the bound setting item, gets
 * its file-picker attribute and opens either a folder dialog or a single-file dialog with
 * localized title and filter. If the user confirms, it writes the chosen path back to the item's
 * value.
 */
using Fenravik.Core.Foundation.Descriptors;
using Fenravik.Core.Foundation.UIComponents;
using Fenravik.Core.Wpf.Services;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Fenravik.Core.Foundation.CustomControls;

[TemplatePart(Name = ButtonPartName, Type = typeof(Button))]
public sealed class CoreSettingRowFilePicker : CoreBaseSettingRow
{
    private const string ButtonPartName = "PART_Button";

    static CoreSettingRowFilePicker()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(CoreSettingRowFilePicker),
            new FrameworkPropertyMetadata(typeof(CoreSettingRowFilePicker)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The button sits inside one of the row's DataTemplates, so GetContentChild searches the
        // editor, sub and outer presenters in that order, not the control template.
        if (GetContentChild(ButtonPartName) is Button button)
        {
            // Removing the handler first keeps a repeated template application from attaching the
            // click handler twice.
            button.Click -= Button_Click;
            button.Click += Button_Click;
        }
    }

    private void Button_Click(object s, RoutedEventArgs e)
    {
        // Without a setting item or its attribute, the click does nothing.
        if(DataContext is not CoreSettingItemComponent item)
        {
            return;
        }

        CoreSettingOptionFilePickerAttribute? filePickerAttribute = item.GetAttribute<CoreSettingOptionFilePickerAttribute>();
        if (filePickerAttribute == null)
        {
            return;
        }
        // A null resource key leaves the title or filter null, so the dialog falls back to its own
        // default.
        string? localizedTitle = filePickerAttribute.TitleResourceKey == null ? null
                : CoreLanguageManager.Instance.GetLocalizedString(filePickerAttribute.TitleResourceKey);
        string? localizedFilter = filePickerAttribute.FilterResourceKey == null ? null
                : CoreLanguageManager.Instance.GetLocalizedString(filePickerAttribute.FilterResourceKey);

        string initialDirectory = filePickerAttribute.InitialDirectory;
        // The current value takes precedence over the attribute's directory. A directory is used
        // as it is, and an existing file gives its parent, so "C:\data\a.txt" opens at "C:\data".
        // Otherwise the attribute's directory stays.
        if (item.Value is string val && !string.IsNullOrWhiteSpace(val))
        {
            if (Directory.Exists(val))
            {
                initialDirectory = val;
            }
            else if (File.Exists(val))
            {
                initialDirectory = Path.GetDirectoryName(val) ?? initialDirectory;
            }
        }

        if (filePickerAttribute.SelectFolder)
        {

            OpenFolderDialog openFolderDialog = new()
            {
                Title = localizedTitle,
                InitialDirectory = initialDirectory
            };
            if (openFolderDialog.ShowDialog() == true)
            {
                // The value is only written on a true result, so cancelling keeps the old path.
                item.Value = openFolderDialog.FolderName;
            }
        }
        else
        {
            OpenFileDialog openFileDialog = new()
            {
                Title = localizedTitle,
                Filter = localizedFilter,
                InitialDirectory = initialDirectory,
                Multiselect = false
            };
            if (openFileDialog.ShowDialog() == true)
            {
                item.Value = openFileDialog.FileName;
            }
        }
    }
}
