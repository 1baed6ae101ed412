/*
 * Reads and writes values as JSON files, as plain text or encrypted with Windows DPAPI under a
 * given scope, and turns a value into text so two states of it can be compared. Readers return a
 * new T when the file is missing or holds JSON null, and writers create the folder first.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Fenravik.Core.Utils
{
    public static class JsonUtil
    {
        /// <summary>
        /// A missing file gives a new T, so callers can always enumerate or read the result.
        /// </summary>
        public static T GetData<T>(string path) where T : new()
        {
            if (!File.Exists(path))
            {
                return new T();
            }

            return JsonSerializer.Deserialize<T>(File.ReadAllText(path)) ?? new T();
        }

        public static void SaveData<T>(string path, T value)
        {
            // GetFullPath gives even a bare file name a folder, so GetDirectoryName returns one
            // and the first save can create it.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
            File.WriteAllText(path, JsonSerializer.Serialize(value));
        }

        public static T GetData_Decrypt<T>(string path, DataProtectionScope scope) where T : new()
        {
            if (!File.Exists(path))
            {
                return new T();
            }

            // Unprotect needs the scope Protect used; under CurrentUser only the same Windows user
            // can read the file back.
            var bytes = ProtectedData.Unprotect(File.ReadAllBytes(path), null, scope);
            return JsonSerializer.Deserialize<T>(Encoding.UTF8.GetString(bytes)) ?? new T();
        }

        public static void SaveData_Encrypt<T>(string path, DataProtectionScope scope, T value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
            var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value));
            File.WriteAllBytes(path, ProtectedData.Protect(bytes, null, scope));
        }

        /// <summary>
        /// The JSON text of a value, for comparing two states of it.
        /// </summary>
        public static string GetSnapshotJson<T>(T value)
        {
            return JsonSerializer.Serialize(value);
        }
    }
}
