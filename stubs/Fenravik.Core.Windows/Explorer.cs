// Stand-in for Fenravik.Core.Windows' Explorer helpers: file associations through the user's
// registry classes and the shell's own dialogs. Where Windows is absent, the associations are kept
// for the process, in place of the registry.
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace Fenravik.Core.Windows.Explorer;

public static partial class Shell
{
    private const int SHCNE_ASSOCCHANGED = 0x08000000;

    [LibraryImport("shell32.dll")]
    private static partial void SHChangeNotify(int wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

    /// <summary>
    /// Tells Explorer that file associations changed, so icons and the open action refresh.
    /// </summary>
    public static void RefreshExplorer()
    {
        if (OperatingSystem.IsWindows())
        {
            SHChangeNotify(SHCNE_ASSOCCHANGED, 0, IntPtr.Zero, IntPtr.Zero);
        }
    }
}

public static partial class FileAssociationHelper
{
    private const string UserChoiceKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\{0}\UserChoice";

    private static readonly Dictionary<string, string> _associations = new(StringComparer.OrdinalIgnoreCase);

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct OpenAsInfo
    {
        public string pcszFile;
        public string? pcszClass;
        public int oaifInFlags;
    }

    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    private static extern int SHOpenWithDialog(IntPtr hwndParent, ref OpenAsInfo poainfo);

    [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
    private static extern int AssocQueryString(int flags, int str, string pszAssoc, string? pszExtra, StringBuilder? pszOut, ref uint pcchOut);

    /// <summary>
    /// Makes the program class the one that opens the extension for this user.
    /// </summary>
    public static void SetFTA(string progId, string extension)
    {
        if (!OperatingSystem.IsWindows())
        {
            _associations[extension] = progId;
            return;
        }

        using (var command = Registry.CurrentUser.CreateSubKey($@"Software\Classes\{progId}\shell\open\command"))
        {
            command.SetValue(string.Empty, $"\"{Environment.ProcessPath}\" -o \"%1\"");
        }
        using (var ext = Registry.CurrentUser.CreateSubKey($@"Software\Classes\{extension}"))
        {
            ext.SetValue(string.Empty, progId);
        }
        // Explorer's remembered choice wins over the class, so it is removed.
        Registry.CurrentUser.DeleteSubKeyTree(string.Format(UserChoiceKey, extension), false);
    }

    /// <summary>
    /// The program class that opens the extension now, or null.
    /// </summary>
    public static string? GetAssociatedProgId(string extension)
    {
        if (!OperatingSystem.IsWindows())
        {
            return _associations.GetValueOrDefault(extension);
        }

        return Registry.CurrentUser.OpenSubKey(string.Format(UserChoiceKey, extension))?.GetValue("ProgId") as string
               ?? Registry.ClassesRoot.OpenSubKey(extension)?.GetValue(string.Empty) as string;
    }

    /// <summary>
    /// The name of the program that opens the extension now, or null.
    /// </summary>
    public static string? GetAssociatedAppName(string extension)
    {
        if (!OperatingSystem.IsWindows())
        {
            return GetAssociatedProgId(extension);
        }

        const int ASSOCSTR_FRIENDLYAPPNAME = 4;
        uint length = 0;
        AssocQueryString(0, ASSOCSTR_FRIENDLYAPPNAME, extension, null, null, ref length);
        if (length == 0)
        {
            return null;
        }
        var name = new StringBuilder((int)length);
        return AssocQueryString(0, ASSOCSTR_FRIENDLYAPPNAME, extension, null, name, ref length) == 0 ? name.ToString() : null;
    }

    /// <summary>
    /// The shell's "Open with" dialog for the extension, where the user picks the default program.
    /// </summary>
    public static Task ShowOpenWithDialogAsync(IntPtr ownerHandle, string extension)
    {
        if (OperatingSystem.IsWindows())
        {
            const int OAIF_ALLOW_REGISTRATION = 0x1, OAIF_REGISTER_EXT = 0x2, OAIF_FORCE_REGISTRATION = 0x20;
            var info = new OpenAsInfo { pcszFile = extension, oaifInFlags = OAIF_ALLOW_REGISTRATION | OAIF_REGISTER_EXT | OAIF_FORCE_REGISTRATION };
            SHOpenWithDialog(ownerHandle, ref info);
        }
        return Task.CompletedTask;
    }
}
