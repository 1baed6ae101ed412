using Fenravik.Core.Utils;

namespace ezZip.Util
{
    public class EachLocalPaths
    {
        public static readonly string AutoDeletePath = Path.Combine(LocalPaths.AppDataFolderPath, "DeleteTasks");
    }
}
