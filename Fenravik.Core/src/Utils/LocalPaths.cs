namespace Fenravik.Core.Utils
{
    /// <summary>
    /// Per-user folders and files of the program.
    /// </summary>
    public static class LocalPaths
    {
        public static readonly string AppDataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), EnvConfig.ProgramName);

        /// <summary>
        /// The settings file that the settings window writes and the program reads.
        /// </summary>
        public static readonly string SettingFilePath = Path.Combine(AppDataFolderPath, "Setting");
    }
}
