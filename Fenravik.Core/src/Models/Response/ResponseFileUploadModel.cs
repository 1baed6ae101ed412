/*
 * Response shapes for file uploads: a collection of per-file entries, each pairing a storage key,
 * name, content type and size with presigned and access URLs.
 */
using System.Collections.Generic;

namespace Fenravik.Core.Models.Response
{
    public class ResponseFileUploadV2Model
    {
        /// <summary>
        /// Stays null unless set.
        /// </summary>
        public IEnumerable<ResponseFileUploadPresignedUrlV2Model> Presigned_urls { get; set; }
    }
    
    public class ResponseFileUploadPresignedUrlV2Model
    {
        public string Storage_Key { get; set; }
        public string FileName { get; set; }
        public string Presigned_url { get; set; }
        public string Access_url { get; set; }
        public string Content_type { get; set; }
        public long Size { get; set; }
        /// <summary>
        /// Held as a double, so fractional values are kept.
        /// </summary>
        public double Expires_at { get; set; }
    }
}
