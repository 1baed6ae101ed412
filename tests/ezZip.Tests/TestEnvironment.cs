using System.Runtime.CompilerServices;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ezZip.Tests;

/// <summary>
/// Points the per-user data folder at a fresh temporary folder before any test reads it, and makes
/// temporary folders for the tests.
/// </summary>
internal static class TestEnvironment
{
    [ModuleInitializer]
    internal static void Initialize()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewFolder());
    }

    public static string NewFolder()
    {
        var path = Path.Combine(Path.GetTempPath(), "ezZipTests", Path.GetRandomFileName());
        Directory.CreateDirectory(path);
        return path;
    }
}
