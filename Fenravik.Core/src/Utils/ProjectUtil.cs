/*
 * Loads the executing assembly's AssemblyMetadata key-value pairs once, in the static constructor.
 * GetProjectVar then throws ArgumentException for a key that is absent or whose value is null.
 */
using System.Reflection;

namespace Fenravik.Core.Utils
{
    public static class ProjectUtil
    {
        static ProjectUtil()
        {
            // ToDictionary throws if two attributes share a key, which would make the type's
            // initialization fail.
            _projectVarDic = Assembly
                .GetExecutingAssembly()
                .GetCustomAttributes<AssemblyMetadataAttribute>()
                .ToDictionary(a => a.Key, a => a.Value);
        }

        private static readonly IReadOnlyDictionary<string, string?> _projectVarDic;

        /// <summary>
        /// Retrieve a variable from the project settings
        /// </summary>
        /// <returns>Variable Value</returns>
        /// <exception cref="ArgumentException"></exception>
        public static string GetProjectVar(string key)
            => _projectVarDic.GetValueOrDefault(key) ?? throw new ArgumentException("Invalid key");
    }
}
