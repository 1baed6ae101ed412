/*
 * Checks how shell menu commands take "-list" arguments. A list file gives one path per line and
 * is deleted after reading. An empty list, a missing file or "-list" without a path ends the
 * command without acting. ReadAndDeleteListFile is private and is called through reflection.
 */
using System.Reflection;
using ezZip.Service;

namespace ezZip.Tests;

public class StartTests
{
    [Fact]
    public void A_list_file_gives_its_paths_and_is_deleted()
    {
        var list = Path.Combine(TestEnvironment.NewFolder(), "list.txt");
        File.WriteAllLines(list, ["/a/one.7z", "/b/two words.zip"]);
        // Reflection is needed because the reader is a private instance method.
        var read = typeof(ExplorerActionHelper).GetMethod("ReadAndDeleteListFile", BindingFlags.Instance | BindingFlags.NonPublic)!;

        // The argument array holds "-list" followed by the file path; lines containing spaces stay
        // whole.
        var paths = (string[])read.Invoke(new ExplorerActionHelper(), [new[] { "-list", list }])!;

        Assert.Equal(["/a/one.7z", "/b/two words.zip"], paths);
        Assert.False(File.Exists(list));
    }

    [Fact]
    public void An_empty_or_missing_list_ends_the_command_with_nothing_done()
    {
        var folder = TestEnvironment.NewFolder();
        var empty = Path.Combine(folder, "empty.txt");
        File.WriteAllText(empty, string.Empty);
        var helper = new ExplorerActionHelper();

        // Each of these commands opens a window once it has a path; none may get that far.
        helper.ClickedRightMenu("-oa", ["-list", empty]);
        // A missing list file, then "-list" with no path after it.
        helper.ClickedRightMenu("-dt", ["-list", Path.Combine(folder, "missing.txt")]);
        helper.ClickedRightMenu("-c", ["-list"]);

        // The empty list file is deleted too, and no file is created for the missing one, so the
        // folder ends up empty.
        Assert.False(File.Exists(empty));
        Assert.Empty(Directory.EnumerateFileSystemEntries(folder));
    }
}
