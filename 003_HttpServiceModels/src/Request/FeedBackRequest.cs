/*
 * Feedback submission with no header: flat fields for SDK version, app version, device
 * manufacturer and model, description and contact, plus three image slots held as byte arrays.
 */
namespace HttpService.Models.Request
{
    public class FeedBackRequest
    {
        public string sdkVersion { get; set; }
        public string sonySelectId { get; set; }
        public string appVersion { get; set; }
        public string manufacturer { get; set; }
        public string model { get; set; }
        public string description { get; set; }
        public string contact { get; set; }
        public byte[] image1 { get; set; }
        public byte[] image2 { get; set; }
        public byte[] image3 { get; set; }
    }
}
