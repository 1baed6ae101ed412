/*
 * Update check response: target flag, latest version, file location and name, an optional update
 * mode, and release notes keyed by string.
 */
using Fenravik.Core.Enums;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Fenravik.Core.Models.Response
{
    public class ResponseGetUpdatorModel
    {
        public bool Is_update_target { get; set; }
        public string Latest_version { get; set; }
        public string File_url { get; set; }
        public string Filename { get; set; }
        /// <summary>
        /// System.Text.Json reads and writes this as the enum member name, not its number; it stays
        /// null when absent.
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public UpdateModeEnum? Update_mode { get; set; } = null;
        public Dictionary<string, ResponseReleaseInfoModel> Release_info { get; set; }
    }

    public class ResponseReleaseInfoModel
    {
        public string Release_content { get; set; }
    }
}
