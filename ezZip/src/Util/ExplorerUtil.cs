/*
 * Answers file-system questions for the program: whether writing to a place needs elevation,
 * whether the process is already elevated, and directory listings that skip what cannot be read.
 * The listing options leave out inaccessible entries and System-attributed ones. IsRunningAsAdmin
 * is computed once, when the class is first used.
 */
using System.IO;
using System.Security.Principal;
using Path = System.IO.Path;

namespace ezZip.Util;

public static class ExplorerUtil
{
    private static readonly EnumerationOptions _safeEnumOptions = new EnumerationOptions
    {
        IgnoreInaccessible = true,
        AttributesToSkip = FileAttributes.System,
        RecurseSubdirectories = false,
        ReturnSpecialDirectories = false
    };

    private static readonly EnumerationOptions _safeEnumOptions_AllDirectory = new EnumerationOptions
    {
        IgnoreInaccessible = true,
        AttributesToSkip = FileAttributes.System,
        RecurseSubdirectories = true,
        ReturnSpecialDirectories = false
    };

    public static readonly bool IsRunningAsAdmin = CheckIsRunningAsAdministrator();

    /// <summary>
    /// Reduces the inputs to their folders and probes each distinct full folder once, stopping at
    /// the first that needs elevation; an empty input gives false.
    /// </summary>
    public static bool IsFileNeedAdmin(IEnumerable<string> filePaths)
    {
        var directories = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var f in filePaths)
        {
            // 폴더 경로는 그대로, 파일 선택시 부모 폴더 경로를 변환한다.
            var dir = Path.GetDirectoryName(f);
            // A root such as "C:\" has no directory part and is probed itself.
            if (string.IsNullOrEmpty(dir))
            {
                dir = f;
            }

            if (directories.Contains(dir))
            {
                continue;
            }

            var fullPath = Path.GetFullPath(dir);

            if (directories.Add(fullPath) && IsFileNeedAdmin(fullPath))
            {
                return true;
            }
        }

        return false;
    }

    public static bool IsFileNeedAdmin(string filePath)
    {
        // 폴더 경로 벗기기
        var dir = Path.HasExtension(filePath) ? Path.GetDirectoryName(filePath) : filePath;

        // 폴더가 없을 경우 부모 폴더로 이동
        while (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
        {
            // Climbs to the nearest folder that exists, so "C:\new\sub\a.zip" with only "C:\"
            // present probes "C:\". With no existing ancestor the answer is true.
            dir = Path.GetDirectoryName(dir);
        }

        if (string.IsNullOrEmpty(dir))
        {
            return true;
        }

        // 디렉토리에 새로운 파일 생성을 시도한다.
        try
        {
            var path = Path.Combine(dir, Path.GetRandomFileName());

            // Creating a random new file with DeleteOnClose tests real write access and leaves
            // nothing behind; any failure, not only access denial, counts as needing elevation.
            using var handle = File.OpenHandle(path: path,
                mode: FileMode.CreateNew,
                access: FileAccess.Write,
                share: FileShare.None,
                options: FileOptions.DeleteOnClose,
                preallocationSize: 0);
            return false;
        }
        catch (UnauthorizedAccessException)
        {
            return true;
        }
        catch
        {
            return true;
        }
    }

    public static bool IsDirectoryNeedAdmin(string directoryPath)
    {
        try
        {
            if (!Directory.Exists(directoryPath)) return false;

            // Starting the listing is enough to meet an access check; a missing folder gives false
            // and any exception gives true.
            using var enumerator = Directory.EnumerateFileSystemEntries(directoryPath).GetEnumerator();

            return false;
        }
        catch (UnauthorizedAccessException)
        {
            return true;
        }
        catch
        {
            return true;
        }
    }

    private static bool CheckIsRunningAsAdministrator()
    {
        // Outside Windows it falls back to the runtime's privileged-process flag.
        if (!OperatingSystem.IsWindows()) return Environment.IsPrivilegedProcess;

        using var identity = WindowsIdentity.GetCurrent();

        var principal = new WindowsPrincipal(identity);

        return principal.IsInRole(WindowsBuiltInRole.Administrator);
    }

    public static IEnumerable<string> SafeEnumerateFileSystemEntries(string path)
    {
        // Blank or missing paths give an empty sequence; otherwise the listing is lazy and is read
        // as the caller iterates.
        if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
        {
            return [];
        }

        return Directory.EnumerateFileSystemEntries(path, "*", _safeEnumOptions);
    }

    public static IEnumerable<string> SafeEnumerateDirectories(string path)
    {
        if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
        {
            return [];
        }

        return Directory.EnumerateDirectories(path, "*", _safeEnumOptions);
    }

    public static IEnumerable<string> SafeEnumerateFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
    {
        if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
        {
            return [];
        }

        var options = searchOption == SearchOption.AllDirectories ? _safeEnumOptions_AllDirectory : _safeEnumOptions;
        return Directory.EnumerateFiles(path, searchPattern, options);
    }
}
