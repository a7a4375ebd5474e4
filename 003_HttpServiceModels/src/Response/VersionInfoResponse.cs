/*
 * Version check response: HiresVersion carries its own VersionResult, with a string code and msg,
 * instead of ResponseResult, and VersionContent wraps one VersionInfo. That record holds a numeric
 * id, versionCode and packageSize, while versionName, force, deleted and releaseTime are strings.
 */
namespace HttpService.Models.Response
{
    public class HiresVersion
    {
        public VersionResult result { get; set; }
        public VersionContent content { get; set; }
    }

    public class VersionResult
    {
        public string code { get; set; }
        public string msg { get; set; }
    }

    public class VersionInfo
    {
        public int id { get; set; }
        public int versionCode { get; set; }
        public string versionName { get; set; }
        public string platForm { get; set; }
        public string prodName { get; set; }
        public string releaseNote { get; set; }
        public string downloadUrl { get; set; }
        public string force { get; set; }
        public string deleted { get; set; }
        public int packageSize { get; set; }
        public string releaseTime { get; set; }
    }
    public class VersionContent
    {
        public VersionInfo version { get; set; }

    }
}
