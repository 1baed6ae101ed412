/*
 * Checks core utilities: the program name and app data folder, JSON save and load, a named mutex
 * shared between threads, and file locks held by FileLockManager's shared Instance. Each test that
 * touches disk works in its own folder from TestEnvironment.NewFolder, so the tests do not see
 * each other's files.
 */
using Fenravik.Core;
using Fenravik.Core.Services;
using Fenravik.Core.Utils;

namespace ezZip.Tests;

public class CoreTests
{
    /// <summary>
    /// The defaults show whether a value was read from disk or newly made: a Sample that was never
    /// saved has Name "new".
    /// </summary>
    public class Sample
    {
        public string Name { get; set; } = "new";
        public List<int> Values { get; set; } = new();
    }

    [Fact]
    public void ProgramName_comes_from_the_assembly_metadata()
    {
        Assert.Equal("ezZip", EnvConfig.ProgramName);
        Assert.Equal("ezZip", Path.GetFileName(LocalPaths.AppDataFolderPath));
        // An unknown project variable name must throw ArgumentException. It must not return an
        // empty value.
        Assert.Throws<ArgumentException>(() => ProjectUtil.GetProjectVar("Missing"));
    }

    [Fact]
    public void JsonUtil_gives_a_new_value_for_a_missing_file_and_reads_back_what_it_saved()
    {
        var path = Path.Combine(TestEnvironment.NewFolder(), "sub", "data.json");
        // The "sub" folder does not exist yet, so this read finds no file and gets a new Sample.
        Assert.Equal("new", JsonUtil.GetData<Sample>(path).Name);

        JsonUtil.SaveData(path, new Sample { Name = "saved", Values = { 1, 2 } });
        var read = JsonUtil.GetData<Sample>(path);

        Assert.Equal("saved", read.Name);
        Assert.Equal(new[] { 1, 2 }, read.Values);
        // The saved file's text must be exactly GetSnapshotJson of the value read back, so saving
        // and snapshotting serialize the same way.
        Assert.Equal(JsonUtil.GetSnapshotJson(read), File.ReadAllText(path));
    }

    [Fact]
    public void MutexHelper_times_out_while_another_thread_holds_it_and_is_free_after_release()
    {
        // The GUID makes the mutex name unique, so another run holding a mutex of the same name
        // cannot make this test fail.
        var name = "ezZipTest " + Guid.NewGuid();
        using var held = new ManualResetEventSlim();
        using var release = new ManualResetEventSlim();
        // The holder takes the mutex on its own thread and keeps it until release is set. It sets
        // held only after WaitOne, so the main thread checks only while the mutex is taken.
        var holder = new Thread(() =>
        {
            using var mutex = new MutexHelper(name);
            mutex.WaitOne(TimeSpan.FromSeconds(1));
            held.Set();
            release.Wait();
        });
        holder.Start();
        held.Wait();

        using (var waiting = new MutexHelper(name))
        {
            Assert.False(waiting.WaitOne(TimeSpan.FromMilliseconds(100)));
        }

        release.Set();
        holder.Join();
        // After Join, the holder's using block has ended, so a new helper must get the mutex
        // within a second.
        using var after = new MutexHelper(name);
        Assert.True(after.WaitOne(TimeSpan.FromSeconds(1)));
    }

    [Fact]
    public void FileLockManager_keeps_the_archive_and_its_volumes_from_exclusive_use_until_unlocked()
    {
        var folder = TestEnvironment.NewFolder();
        var archive = Path.Combine(folder, "a.7z.001");
        var volume = Path.Combine(folder, "a.7z.002");
        File.WriteAllText(archive, "1");
        File.WriteAllText(volume, "2");

        Assert.True(FileLockManager.Instance.TryLock(archive, [volume]));
        // While the lock is held, an exclusive open of the listed volume must throw.
        Assert.Throws<IOException>(() => new FileStream(volume, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose());

        Assert.True(FileLockManager.Instance.TryUnlock(archive));
        // The second unlock finds nothing left to release and returns false.
        Assert.False(FileLockManager.Instance.TryUnlock(archive));
        new FileStream(volume, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();

        // Locking a path with no file must fail.
        Assert.False(FileLockManager.Instance.TryLock(Path.Combine(folder, "missing.7z"), []));
    }
}
