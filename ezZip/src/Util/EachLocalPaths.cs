/*
 * Builds three fixed folder paths under the shared application data folder, each computed once
 * when the class is first used.
 */
using Fenravik.Core.Utils;

namespace ezZip.Util
{
    public class EachLocalPaths
    {
        public static readonly string AutoDeletePath = Path.Combine(LocalPaths.AppDataFolderPath, "DeleteTasks");

        public static readonly string PasswordPath = Path.Combine(LocalPaths.AppDataFolderPath, "Passwords");

        public static readonly string HistoryPath = Path.Combine(LocalPaths.AppDataFolderPath, "Histories");
    }
}
