/*
 * Works out names and file sets for archives on disk, treating split archives as one unit.
 * Extension checks use a set built from the supported formats. GetActualArchivePath resolves a
 * name to the file that really exists, including first volumes ending in ".001" or ".001.tmp", and
 * GetSplitArchivePaths lists the other volumes beside an archive. GetArchivePath uses the first to
 * pick an unused output name, and RemoveArchive uses both to unlock and delete every piece.
 */
using ezZip.Enums.Extensions;
using ezZip.Model;
using ezZip.Properties;
using ezZip.Service;
using Fenravik.Core.Services;
using Fenravik.Core.Wpf.Services;
using Fenravik.Core.Wpf.ViewModels;
using Fenravik.Core.Wpf.Views;
using SevenZipCore.Common.Enums;
using SevenZipCore.Common.Utils;
using System.Collections.Frozen;
using System.IO;
using Resource = ezZip.Properties.Resources;

namespace ezZip.Util
{
    public class ArchiveUtil
    {
        /// <summary>
        /// Built from every value of the format enum, so adding a format to the enum makes its
        /// extension recognised everywhere without touching this set. Extensions match in any case.
        /// </summary>
        public static readonly FrozenSet<string> SupportedExtensions = Enum.GetValues<SevenZipCompressFormatEnum>()
                                                                           .Select(i => i.ToExtension())
                                                                           .ToFrozenSet(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Only the last extension, dot included, is compared, so "a.tar.gz" is judged by ".gz".
        /// </summary>
        public static bool IsArchive_Extension(string path)
        {
            var ext = Path.GetExtension(path);

            return SupportedExtensions.Contains(ext);
        }

        public static FilterExtModel GetFilter()
        {
            return new FilterExtModel(Resource.Explorer_Archive_Filter, SupportedExtensions);
        }

        public static string GetFilePathWithoutExtensions(string path)
        {
            var dir = Path.GetDirectoryName(path) ?? string.Empty;
            var fileNameWithoutExt = GetFileNameWithoutExtensions(path);

            // The stripped name is sanitised before being joined back to the original folder; a
            // path with no folder part keeps just the name.
            return Path.Combine(dir, SevenZipCore.Common.Utils.ExplorerUtil.SanitizePathComponent(fileNameWithoutExt)!);
        }

        /// <summary>
        ///     복수의 다중 볼륨 압축파일(아카이브 객체)을 여는 기능은 고려하지 않음.
        ///     here is possible some scenario which make troubled such as 'test_001.7z.001'
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetFileNameWithoutExtensions(string path)
        {
            // 다중 볼륨 구조일 시, split 된 단위 파일명만 변경함.
            var fileName = Path.GetFileName(path);

            // 001 제거
            if (path.EndsWith(".001", StringComparison.OrdinalIgnoreCase))
            {
                // Drops ".001", so "test.7z.001" becomes "test.7z" before the format extension is
                // checked. If ".7z" is supported the result is "test"; an unsupported extension
                // stays on the name.
                fileName = fileName[..^4];
            }

            var ext = Path.GetExtension(fileName);

            if (SupportedExtensions.Contains(ext))
            {
                fileName = fileName[..^ext.Length];
            }

            return fileName;
        }

        public static string GetArchivePath(bool callInCompressWindow, SevenZipCompressFormatEnum compressExt, IEnumerable<string> filePaths)
        {
            // Needs at least one path, since First throws on an empty sequence; the sequence is
            // read again for its count.
            var path = filePaths.First();

            path = Path.TrimEndingDirectorySeparator(path);

            string fileName;
            if (EtcUtil.GetIEnumerableCount(filePaths) == 1)
            {
                // With one input, a folder gives its own name and a file its name without the last
                // extension. So "C:\docs\report.txt" gives "C:\docs\report" plus the chosen
                // format's extension.
                fileName = Directory.Exists(path) ? Path.GetFileName(path) : Path.GetFileNameWithoutExtension(path);
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = Resource.Compress_NewFile;
                }
            }
            else if (callInCompressWindow)
            {
                fileName = Resource.Compress_NewFile;
            } else
            {
                var parentDir = Path.GetDirectoryName(path);

                // Several inputs outside the compress window take the name of the folder holding
                // the first one; a drive root has no name and falls back to the resource name.
                fileName = Path.GetFileName(parentDir) is { Length: > 0 } parentName ? parentName : Resource.Compress_NewFile;
            }

            var ext = compressExt.ToExtension();
            // The output goes beside the first input; for a drive root GetDirectoryName is null
            // and the root itself is used.
            var baseDir = Path.GetDirectoryName(path) ?? Path.GetPathRoot(path) ?? throw new ArgumentException("Invalid path");

            // 첫 이름은 괄호 없는 이름
            var firstName = Path.Combine(baseDir, fileName + ext);
            // A name counts as taken if the archive, its ".001" volume or a ".001.tmp" volume
            // exists.
            if (!GetActualArchivePath(firstName, out _))
            {
                return firstName;
            }

            // _(n) 이름 검색
            var i = 2;
            // Counts up from 2, giving "report_2", "report_3" and so on; the loop ends only when a
            // free name is found.
            while (true)
            {
                var testName = Path.Combine(baseDir, $"{fileName}_{i}{ext}");
                if (!GetActualArchivePath(testName, out _))
                {
                    return testName;
                }
                i++;
            }
        }

        /// <summary>
        /// *.001 또는 *.001.tmp 로 실제 아카이브 파일을 찾음.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="actualArchivePath"></param>
        /// <returns></returns>
        public static bool GetActualArchivePath(string path, out string? actualArchivePath)
        {
            // Checks in order: the ".001" form, then ".001.tmp", then the plain path. For "x.7z"
            // that is "x.7z.001", "x.7z.001.tmp", "x.7z". A path already ending in ".001" or
            // ".001.tmp" is checked as given in the matching step. The out value stays null when
            // false.
            actualArchivePath = null;

            var isEndWith001 = path.EndsWith(".001", StringComparison.OrdinalIgnoreCase);
            var _001 = isEndWith001 ? path : path + ".001";

            if (File.Exists(_001))
            {
                actualArchivePath = _001;
                return true;
            }

            var isEndWith001_tmp = path.EndsWith(".001.tmp", StringComparison.OrdinalIgnoreCase);
            var _001_tmp = isEndWith001_tmp ? path : _001 + ".tmp";

            if (File.Exists(_001_tmp))
            {
                actualArchivePath = _001_tmp;
                return true;
            }

            if(!isEndWith001 && !isEndWith001_tmp && File.Exists(path))
            {
                actualArchivePath = path;
                return true;
            }

            return false;
        }

        public static IEnumerable<string> GetSplitArchivePaths(string archivePath)
        {
            // baseName drops only the last extension, so volumes are siblings that differ in that
            // final suffix. "a.7z.001" yields "a.7z.002" and "a.7z.003", and "a.zip" yields
            // "a.z01" and "a.z02"; the input file itself is left out.
            var dir = Path.GetDirectoryName(archivePath)!;
            var baseName = Path.GetFileNameWithoutExtension(archivePath);
            var inputFileName = Path.GetFileName(archivePath);

            List<string> paths = new List<string>();
            foreach (var path in ExplorerUtil.SafeEnumerateFiles(dir, baseName + "*", SearchOption.TopDirectoryOnly))
            {
                var fileName = Path.GetFileName(path.AsSpan());

                // inputFileName 제거
                if (fileName.Equals(inputFileName.AsSpan(), StringComparison.OrdinalIgnoreCase)) continue;

                // .001 또는 .001.tmp 체크
                var tmp = fileName;

                // '.tmp' 확장자 제거
                if (tmp.EndsWith(".tmp", StringComparison.OrdinalIgnoreCase))
                {
                    tmp = tmp[..^4];
                }

                var subExtension = Path.GetExtension(tmp);
                // After any ".tmp" is removed, only a three-character suffix is accepted: three
                // digits, or "z" plus two digits.
                if (subExtension.Length != 4 || subExtension[0] != '.') continue;
                var realExtension = subExtension[1..];
                // A volume's name differs from the archive's in its suffix alone, so "a.txt.001"
                // or "ab.z01" beside "a.zip" is not one of its volumes.
                if (!Path.GetFileNameWithoutExtension(tmp).Equals(baseName.AsSpan(), StringComparison.OrdinalIgnoreCase)) continue;

                var match001 = char.IsAsciiDigit(realExtension[0]) && char.IsAsciiDigit(realExtension[1]) && char.IsAsciiDigit(realExtension[2]);
                var matchZ01 = (realExtension[0] == 'z' || realExtension[0] == 'Z') && char.IsAsciiDigit(realExtension[1]) && char.IsAsciiDigit(realExtension[2]);

                if (match001 || matchZ01)
                {
                    paths.Add(path);
                }
            }

            // Names of equal length that differ only in their digits come out in volume order.
            paths.Sort();
            return paths;
        }

        public static bool RemoveArchive(string archivePath)
        {
            try
            {
                TryUnlockArchive(archivePath);

                MainWindowManager.Instance.ClearOpenedArchiveEntry(archivePath);

                foreach (var path in GetSplitArchivePaths(archivePath))
                {
                    // Each volume is deleted through its resolved name. If none is found,
                    // File.Delete gets null and throws, so the method returns false; deletions
                    // done before a failure are not undone.
                    GetActualArchivePath(path, out var actualFile);

                    File.Delete(actualFile!);
                }

                GetActualArchivePath(archivePath, out var actualArchivePath);

                File.Delete(actualArchivePath!);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool TryLockArchive(string archivePath)
        {
            // The archive is locked together with its volumes; on failure the user sees the locked
            // message and false is returned.
            var locked = FileLockManager.Instance.TryLock(archivePath, GetSplitArchivePaths(archivePath));

            if (!locked)
            {
                CoreViewManager.Instance.ShowDialog<CoreMessageWindow>(new CoreMessageViewModel(null, Resource.Main_Locked));
            }

            return locked;
        }

        public static bool TryUnlockArchive(string archivePath)
        {
            return FileLockManager.Instance.TryUnlock(archivePath);
        }
    }
}
