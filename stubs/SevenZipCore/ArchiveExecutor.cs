// Stand-in for the SevenZipCore library's executor: each job runs the 7z command as a process
// (7z.exe on Windows, Debian's p7zip-full elsewhere) and reports its progress and result.
using System.Diagnostics;
using System.Globalization;
using System.Text;
using SevenZipCore.Common.CustomEventArgs;
using SevenZipCore.Common.Enums;
using SevenZipCore.Dll.Models;

namespace SevenZipCore.Exe;

/// <summary>
/// Runs one 7z process at a time. Progress comes from the percentages 7z prints with -bsp1; the
/// completed event comes once, after the process has ended, carrying the result.
/// </summary>
public sealed class ArchiveExecutor
{
    private static readonly string ExecutablePath = OperatingSystem.IsWindows() ? "7z.exe" : "7z";

    public event EventHandler<SevenZipProcessEventArgs>? ProgressChanged;

    private Process? _process;
    private bool _stopped;

    public Task<SevenZipResultEnum> CompressAsync(string archivePath, IEnumerable<string> inputPaths, SevenZipCompressFormatEnum format,
        SevenZipCompressLevelEnum level, long? volumeSize, string? password)
    {
        var args = new List<string> { "a", "-t" + format.ToTypeSwitch() };
        if (format != SevenZipCompressFormatEnum.Tar)
        {
            args.Add("-mx=" + (int)level);
        }
        if (volumeSize > 0)
        {
            args.Add($"-v{volumeSize}b");
        }
        if (!string.IsNullOrEmpty(password) && format == SevenZipCompressFormatEnum.SevenZip)
        {
            // 7z archives hide their file names as well.
            args.Add("-mhe=on");
        }
        args.Add(archivePath);
        args.AddRange(inputPaths.Select(Path.TrimEndingDirectorySeparator));
        return RunAsync(args, password, null);
    }

    public Task<SevenZipResultEnum> ExtractAsync(string archivePath, string outputPath, string? password)
    {
        return RunAsync(["x", archivePath, "-o" + outputPath], password, null);
    }

    public Task<SevenZipResultEnum> TestAsync(string archivePath, string? password)
    {
        return RunAsync(["t", archivePath], password, null);
    }

    public async Task<(SevenZipResultEnum Result, IReadOnlyList<ArchiveEntryModel> Entries)> ListAsync(string archivePath, string? password)
    {
        var output = new StringBuilder();
        var result = await RunAsync(["l", "-slt", archivePath], password, null, output);
        return (result, result == SevenZipResultEnum.Success ? ParseList(archivePath, output.ToString()) : []);
    }

    /// <summary>
    /// Adds files and folders into a folder of the archive; an empty folder path adds them at its
    /// root.
    /// </summary>
    public async Task<SevenZipResultEnum> AddFileAsync(string archivePath, IEnumerable<string> inputPaths, string? targetFolderPath, string? password,
        CancellationToken? cancellationToken)
    {
        using var registration = cancellationToken?.Register(Stop);
        var targetFolder = (targetFolderPath ?? string.Empty).Replace('\\', '/').Trim('/');
        if (targetFolder.Length == 0)
        {
            return await RunAsync(["a", archivePath, .. inputPaths.Select(Path.TrimEndingDirectorySeparator)], password, null);
        }

        // 7z keeps a relative path as it is given, so the inputs are laid out under the target
        // folder in a staging folder and added from there.
        var staging = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        try
        {
            var stagedPaths = new List<string>();
            foreach (var inputPath in inputPaths.Select(Path.TrimEndingDirectorySeparator))
            {
                var relative = targetFolder + "/" + Path.GetFileName(inputPath);
                CopyEntry(inputPath, Path.Combine(staging, relative));
                stagedPaths.Add(relative);
            }
            return await RunAsync(["a", Path.GetFullPath(archivePath), .. stagedPaths], password, staging);
        }
        finally
        {
            Directory.Delete(staging, true);
        }
    }

    /// <summary>
    /// Deletes entries by their path inside the archive; a folder goes with its content.
    /// </summary>
    public async Task<SevenZipResultEnum> DeleteFileAsync(string archivePath, IEnumerable<string> targetPaths, string? password,
        CancellationToken? cancellationToken)
    {
        using var registration = cancellationToken?.Register(Stop);
        var paths = targetPaths.Select(i => OperatingSystem.IsWindows() ? i : i.Replace('\\', '/'));
        return await RunAsync(["d", archivePath, .. paths], password, null);
    }

    /// <summary>
    /// Ends the running process; its job then completes as UserCancelled.
    /// </summary>
    public void Stop()
    {
        var process = _process;
        if (process == null)
        {
            return;
        }

        _stopped = true;
        try
        {
            process.Kill(true);
        }
        catch (InvalidOperationException)
        {
            // It had already ended.
        }
    }

    private async Task<SevenZipResultEnum> RunAsync(IEnumerable<string> args, string? password, string? workingDirectory, StringBuilder? output = null)
    {
        var startInfo = new ProcessStartInfo(ExecutablePath)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true,
            WorkingDirectory = workingDirectory ?? string.Empty,
            StandardOutputEncoding = Encoding.UTF8,
            StandardErrorEncoding = Encoding.UTF8,
        };
        foreach (var arg in args)
        {
            startInfo.ArgumentList.Add(arg);
        }
        // Reading always gets a password switch, so 7z never waits for one on its input; writing
        // gets one only with a password, since an empty one there makes 7z ask for it. Its input
        // is closed either way.
        if (!string.IsNullOrEmpty(password) || startInfo.ArgumentList[0] is "l" or "t" or "x")
        {
            startInfo.ArgumentList.Add("-p" + password);
        }
        startInfo.ArgumentList.Add("-y");
        startInfo.ArgumentList.Add("-bsp1");

        _stopped = false;
        SevenZipResultEnum result;
        try
        {
            using var process = Process.Start(startInfo)!;
            _process = process;
            process.StandardInput.Close();

            var errorTask = process.StandardError.ReadToEndAsync();
            var text = await ReadOutputAsync(process.StandardOutput);
            var error = await errorTask;
            await process.WaitForExitAsync();
            output?.Append(text);

            result = _stopped ? SevenZipResultEnum.UserCancelled : ToResult(process.ExitCode, text + error);
        }
        catch (System.ComponentModel.Win32Exception)
        {
            // 7z could not be started.
            result = SevenZipResultEnum.FatalError;
        }
        finally
        {
            _process = null;
        }

        ProgressChanged?.Invoke(this, new SevenZipProcessEventArgs
        {
            IsCompleted = true,
            OccuredError = result != SevenZipResultEnum.Success,
            ErrorType = result,
            Progress = result == SevenZipResultEnum.Success ? 100 : 0,
        });
        return result;
    }

    /// <summary>
    /// 7z rewrites its progress line with backspaces, so the output is cut at backspaces and line
    /// ends, and each piece that starts with a percentage is a progress report.
    /// </summary>
    private async Task<string> ReadOutputAsync(StreamReader reader)
    {
        var all = new StringBuilder();
        var piece = new StringBuilder();
        var buffer = new char[4096];
        int read;
        while ((read = await reader.ReadAsync(buffer)) > 0)
        {
            for (var i = 0; i < read; i++)
            {
                var c = buffer[i];
                all.Append(c);
                if (c is '\b' or '\r' or '\n')
                {
                    ReportPiece(piece.ToString());
                    piece.Clear();
                }
                else
                {
                    piece.Append(c);
                }
            }
        }
        ReportPiece(piece.ToString());
        return all.ToString();
    }

    private void ReportPiece(string piece)
    {
        piece = piece.Trim();
        if (piece.Length == 0)
        {
            return;
        }

        var percent = piece.IndexOf('%');
        var progress = 0;
        var isProgress = percent > 0 && int.TryParse(piece[..percent], NumberStyles.None, CultureInfo.InvariantCulture, out progress);
        ProgressChanged?.Invoke(this, new SevenZipProcessEventArgs
        {
            IsGarbage = !isProgress,
            Progress = progress,
        });
    }

    private static SevenZipResultEnum ToResult(int exitCode, string text)
    {
        if (exitCode == 0)
        {
            return SevenZipResultEnum.Success;
        }
        if (text.Contains("Wrong password", StringComparison.OrdinalIgnoreCase))
        {
            return SevenZipResultEnum.WrongPassword;
        }
        if (text.Contains("CRC Failed", StringComparison.OrdinalIgnoreCase))
        {
            return SevenZipResultEnum.CrcError;
        }
        if (text.Contains("Data Error", StringComparison.OrdinalIgnoreCase) || text.Contains("Headers Error", StringComparison.OrdinalIgnoreCase))
        {
            return SevenZipResultEnum.DataError;
        }
        if (text.Contains("Unexpected end", StringComparison.OrdinalIgnoreCase))
        {
            return SevenZipResultEnum.UnexpectedEnd;
        }
        if (text.Contains("as archive", StringComparison.OrdinalIgnoreCase))
        {
            return SevenZipResultEnum.CannotOpenArchive;
        }
        return exitCode switch
        {
            1 => SevenZipResultEnum.Warning,
            7 => SevenZipResultEnum.CommandLineError,
            8 => SevenZipResultEnum.OutOfMemory,
            255 => SevenZipResultEnum.Abort,
            _ => SevenZipResultEnum.FatalError,
        };
    }

    /// <summary>
    /// Reads the blocks of "-slt" output that follow the "----------" line, one block an entry.
    /// </summary>
    private static List<ArchiveEntryModel> ParseList(string archivePath, string output)
    {
        var entries = new List<ArchiveEntryModel>();
        var start = output.IndexOf("\n----------", StringComparison.Ordinal);
        if (start < 0)
        {
            return entries;
        }

        var archiveName = Path.GetFileName(archivePath);
        foreach (var block in output[start..].Split(["\n\n", "\r\n\r\n"], StringSplitOptions.RemoveEmptyEntries))
        {
            var values = block.Split('\n')
                              .Select(i => i.TrimEnd('\r').Split(" = ", 2))
                              .Where(i => i.Length == 2)
                              .GroupBy(i => i[0])
                              .ToDictionary(i => i.Key, i => i.First()[1]);
            if (!values.TryGetValue("Path", out var path))
            {
                continue;
            }

            path = path.Replace('/', '\\');
            entries.Add(new ArchiveEntryModel
            {
                Index = entries.Count,
                IsDirectory = values.GetValueOrDefault("Folder") == "+" || values.GetValueOrDefault("Attributes", string.Empty).StartsWith('D'),
                FilePath = path,
                FilePath_local = archiveName + "\\" + path,
                Name = path[(path.LastIndexOf('\\') + 1)..],
                Size = long.TryParse(values.GetValueOrDefault("Size"), out var size) ? size : 0,
                IsEncrypted = values.GetValueOrDefault("Encrypted") == "+",
                Modified = DateTime.TryParse(values.GetValueOrDefault("Modified"), CultureInfo.InvariantCulture, out var modified) ? modified : null,
            });
        }
        return entries;
    }

    private static void CopyEntry(string source, string destination)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
        if (File.Exists(source))
        {
            File.Copy(source, destination);
            return;
        }

        Directory.CreateDirectory(destination);
        foreach (var entry in Directory.EnumerateFileSystemEntries(source))
        {
            CopyEntry(entry, Path.Combine(destination, Path.GetFileName(entry)));
        }
    }
}
