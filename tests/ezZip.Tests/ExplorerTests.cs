/*
 * Builds a folder with two subfolders ("zeta", "Alpha") and three files ("b10.7z", "b9.zip",
 * "a.txt"). It then drives FileExplorerViewModel in its open-files, save-folder and multi-folder
 * modes, and checks the archive path CompressViewModel proposes. The tests check the entry order,
 * navigation through LoadEntryCommand, and the paths OkCommand puts in SeletedFiles.
 */
using ezZip.Enums;
using ezZip.Model;
using ezZip.Util;
using ezZip.ViewModel;
using Fenravik.Core.Enums;
using SevenZipCore.Common.Enums;

namespace ezZip.Tests;

public class ExplorerTests
{
    private static string MakeFolder()
    {
        var folder = TestEnvironment.NewFolder();
        Directory.CreateDirectory(Path.Combine(folder, "zeta"));
        Directory.CreateDirectory(Path.Combine(folder, "Alpha"));
        foreach (var name in new[] { "b10.7z", "b9.zip", "a.txt" })
        {
            File.WriteAllText(Path.Combine(folder, name), "x");
        }
        return folder;
    }

    [Fact]
    public void A_folder_lists_the_back_entry_then_folders_then_the_files_the_filter_keeps()
    {
        var folder = MakeFolder();

        var viewModel = FileExplorerViewModel.GetInstance_OpenFiles(folder, ArchiveUtil.GetFilter(), "open", false);

        // The filter drops a.txt. "b9.zip" comes before "b10.7z" because the digit runs compare as
        // numbers, 9 before 10, where an ordinal comparison of "b1" and "b9" would put b10 first.
        Assert.Equal(["..", "Alpha", "zeta", "b9.zip", "b10.7z"], viewModel.Entries.Select(i => i.Name));
        Assert.Equal(EntryDisplayTypeEnum.BackWards, viewModel.Entries[0].DisplayType);
        // The ".." entry points at the parent of the listed folder.
        Assert.Equal(Path.GetDirectoryName(folder), viewModel.Entries[0].FilePath);

        viewModel.LoadEntryCommand.Execute(Path.Combine(folder, "Alpha"));
        Assert.Equal(Path.Combine(folder, "Alpha"), viewModel.CurrentFolder.FilePath);
        // Alpha is empty, so only its ".." entry is listed.
        Assert.Single(viewModel.Entries);
        // Loading a path that does not exist must leave the current folder unchanged.
        viewModel.LoadEntryCommand.Execute(Path.Combine(folder, "missing"));
        Assert.Equal(Path.Combine(folder, "Alpha"), viewModel.CurrentFolder.FilePath);
        viewModel.LoadEntryCommand.Execute(folder);
        // After returning to the folder, index 4 is "b10.7z", following the order checked above.
        viewModel.SelectedEntries = [viewModel.Entries[4]];
        viewModel.OkCommand.Execute(null);
        Assert.True(viewModel.DialogResult);
        Assert.Equal([Path.Combine(folder, "b10.7z")], viewModel.SeletedFiles);
    }

    [Fact]
    public void Save_folder_gives_the_folder_with_the_edited_name_and_multi_folder_every_chosen_folder()
    {
        var folder = MakeFolder();

        var save = FileExplorerViewModel.GetInstance_SaveFolder(folder, "archive", "save");
        // Saving a folder lists only ".." and the subfolders; no files are shown.
        Assert.Equal(["..", "Alpha", "zeta"], save.Entries.Select(i => i.Name));
        save.FileName = "renamed";
        save.OkCommand.Execute(null);
        // The result is the current folder joined with the edited FileName, not the initial
        // "archive".
        Assert.Equal([Path.Combine(folder, "renamed")], save.SeletedFiles);

        var multi = FileExplorerViewModel.GetInstance_OpenMultiFolder(folder, null, "folders");
        // The selection includes the ".." entry at index 0, yet the result below holds only the
        // two real folders.
        multi.SelectedEntries = [multi.Entries[0], multi.Entries[1], multi.Entries[2]];
        multi.OkCommand.Execute(null);
        Assert.Equal([Path.Combine(folder, "Alpha"), Path.Combine(folder, "zeta")], multi.SeletedFiles);
    }

    [Fact]
    public void The_compress_window_names_the_archive_after_a_free_name_and_follows_the_format()
    {
        // The saved format setting makes the proposed name end in ".7z".
        ModelRuleTests.SaveSetting(s => s.CompressFormat = SevenZipCompressFormatEnum.SevenZip);
        var folder = MakeFolder();
        // Taking the plain default name forces the view model to propose the next free one.
        File.WriteAllText(Path.Combine(folder, Properties.Resources.Compress_NewFile + ".7z"), "taken");

        var viewModel = new CompressViewModel([Path.Combine(folder, "a.txt"), Path.Combine(folder, "zeta")], TriggerSourceEnum.OutExe);
        Assert.Equal(Path.Combine(folder, Properties.Resources.Compress_NewFile + "_2.7z"), viewModel.ArchivePath);

        viewModel.CompressFormat = SevenZipCompressFormatEnum.Zip;
        // Changing the format swaps only the extension and keeps the "_2" name.
        Assert.Equal(Path.Combine(folder, Properties.Resources.Compress_NewFile + "_2.zip"), viewModel.ArchivePath);
    }
}
