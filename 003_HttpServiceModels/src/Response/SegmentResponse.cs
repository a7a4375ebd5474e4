/*
 * Segment responses: Segment pairs a result with SegmentsContent, which gives the base URL,
 * segment names, sample format, encryption algorithm and key, and derives durations from these.
 * SegmentAddress returns a single encrypcontent string.
 */
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    public class SegmentsContent
    {
        public string baseUrl { get; set; }
        public int frameSize { get; set; }
        public string secretKey { get; set; }
        public int albumId { get; set; }
        public ObservableCollection<string> names { get; set; }
        public int musicId { get; set; }
        public int sampleBit { get; set; }
        public int segmentSize { get; set; }
        public int sampleRate { get; set; }
        public string encryptionAlgorithm { get; set; }
        public int samples { get; set; }
        public int segments { get; set; }

        /// <summary>
        /// Integer division, so the fraction is dropped: 10,000,000 samples at 44100 gives 226, and
        /// a zero sampleRate throws DivideByZeroException.
        /// </summary>
        public int time { get { return  samples / sampleRate; } }

        /// <summary>
        /// Each operand is cast to double first, which avoids int overflow and truncation: 1024
        /// times 100 over 44100 is about 2.32, and a zero sampleRate yields Infinity or NaN.
        /// </summary>
        public double segmentTime { get { return (double)frameSize * (double)segmentSize / (double)sampleRate; } }
    }

    public class Segment
    {
        public ResponseResult result { get; set; }
        public SegmentsContent content { get; set; }
    }

    public class SegmentAddress
    {
        public ResponseResult result { get; set; }
        public SegmentAddressContent content { get; set; }
    }

    public class SegmentAddressContent
    {
        public string encrypcontent { get; set; }
    }
}
