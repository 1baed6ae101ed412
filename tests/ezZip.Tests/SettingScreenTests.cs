using System.Collections.ObjectModel;
using ezZip.Model;
using ezZip.Service;
using ezZip.ViewModel;
using Fenravik.Core.Windows.Explorer;
using SevenZipCore.Common.Enums;

namespace ezZip.Tests;

public class SettingScreenTests
{
    [Fact]
    public void A_format_is_enabled_until_the_program_opens_it()
    {
        var model = new FileAssociationModel(SevenZipCompressFormatEnum.Xz, true);
        Assert.Equal(".xz", model.Caption);
        Assert.True(model.Enable);

        FileAssociationHelper.SetFTA("other.xz", ".xz");
        model.Refresh();
        Assert.True(model.Enable);
        Assert.Equal("other.xz", model.AppName);

        FileAssociationHelper.SetFTA("ezZip.xz", ".xz");
        Assert.True(model.Enable);
        model.Refresh();
        Assert.False(model.Enable);
    }

    [Fact]
    public async Task Confirming_the_schedule_dialog_writes_the_remaining_tasks()
    {
        var kept = new AutoDeleteTaskModel("/x/kept.7z", DateTime.Now.AddDays(3));
        var removed = new AutoDeleteTaskModel("/x/removed.7z", DateTime.Now.AddDays(1));
        await AutoDeleteTaskHelper.SaveAutoDeleteTaskAsync([kept, removed]);
        var tasks = new ObservableCollection<AutoDeleteTaskModel>(AutoDeleteTaskHelper.GetAutoDeleteTasks());
        var viewModel = new SettingAutoDeleteTaskScheduleViewModel(tasks) { SelectedTasks = [tasks[1]] };

        viewModel.RemoveCommand.Execute(null);
        Assert.Equal(2, AutoDeleteTaskHelper.GetAutoDeleteTasks().Count());
        viewModel.OkCommand.Execute(null);

        Assert.True(viewModel.DialogResult);
        Assert.Equal("/x/kept.7z", Assert.Single(AutoDeleteTaskHelper.GetAutoDeleteTasks()).ArchivePath);
    }
}
