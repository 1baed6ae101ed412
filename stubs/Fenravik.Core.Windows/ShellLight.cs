// Stand-in for Fenravik.Core.Windows' shell light-weight API: Windows' own logical string order, and
// the same order written out where Windows is absent.
using System.Runtime.InteropServices;

namespace Fenravik.Core.Windows.Win32Api;

public static partial class ShellLight
{
    [LibraryImport("shlwapi.dll", EntryPoint = "StrCmpLogicalW", StringMarshalling = StringMarshalling.Utf16)]
    private static partial int NativeStrCmpLogicalW(string psz1, string psz2);

    /// <summary>
    /// Compares as Explorer orders names: runs of digits compare as numbers, so "file2" comes
    /// before "file10", and letters compare without case.
    /// </summary>
    public static int StrCmpLogicalW(string psz1, string psz2)
    {
        return OperatingSystem.IsWindows() ? NativeStrCmpLogicalW(psz1, psz2) : CompareLogical(psz1, psz2);
    }

    private static int CompareLogical(string x, string y)
    {
        int i = 0, j = 0;
        while (i < x.Length && j < y.Length)
        {
            if (char.IsAsciiDigit(x[i]) && char.IsAsciiDigit(y[j]))
            {
                int si = i, sj = j;
                while (i < x.Length && char.IsAsciiDigit(x[i])) i++;
                while (j < y.Length && char.IsAsciiDigit(y[j])) j++;
                var a = x[si..i].TrimStart('0');
                var b = y[sj..j].TrimStart('0');
                var result = a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b);
                if (result != 0) return Math.Sign(result);
                continue;
            }

            var c = string.Compare(x, i, y, j, 1, StringComparison.OrdinalIgnoreCase);
            if (c != 0) return Math.Sign(c);
            i++;
            j++;
        }
        return (x.Length - i).CompareTo(y.Length - j);
    }
}
