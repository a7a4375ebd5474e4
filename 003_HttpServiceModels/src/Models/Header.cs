using System;

namespace HttpService.Models
{
    /// <summary>
    /// Header of every signed and unsigned JSON request. Callers set only sonySelectId; the
    /// timestamp, access key and nonce that HttpFactory signs are filled in here.
    /// </summary>
    public class Header
    {
        public string sonySelectId { get; set; }
        public long timestamp { get; set; } = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        public string accessKey { get; set; } = Constant.MainKey;
        public string nonce { get; set; } = Guid.NewGuid().ToString("N");
    }

    /// <summary>
    /// Header of the bought-album requests; the user id travels in their content.
    /// </summary>
    public class DownloadHeader
    {
        public string manufacturer { get; set; }
        public string sdkNo { get; set; }
    }

    /// <summary>
    /// Header of the click, page-view and play records.
    /// </summary>
    public class PutRecordDataHeader
    {
        public string sonySelectId { get; set; }
        public string manufacturer { get; set; }
        public string channel { get; set; }
        public string sdkNo { get; set; }
    }
}
