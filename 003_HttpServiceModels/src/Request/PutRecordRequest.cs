/*
 * Music data record upload: PutMusicDataRequest sends a PutRecordDataHeader with content giving
 * the music id, sample rate, sample bit, duration and a start time kept as a string.
 */
namespace HttpService.Models.Request
{
    public class PutMusicDataRequest
    {
        public PutRecordDataHeader header { get; set; }
        public PutMusicDataRequestContent content { get; set; }
    }

    public class PutMusicDataRequestContent
    {
        public int musicId { get; set; }
        public int sampleRate { get; set; }
        public int sampleBit { get; set; }
        public string startTime { get; set; }
        public int duration { get; set; }
    }
}
