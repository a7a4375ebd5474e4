// Replacement of the vendor's API server: streaming and bought downloads. A track's audio is a
// tone made from its data (frequency, length) as WAV; a stream is cut into standalone WAV
// segments, each encrypted AES-128-ECB/PKCS7 with the stream's secretKey; a bought track is one
// whole WAV file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;

namespace ApiServer
{
    public partial class Server
    {
        private const int FrameSize = 1024, SegmentSize = 64;

        private void RegisterStreams()
        {
            On<SegmentRequest>("GetSegments", r =>
            {
                var (t, rate) = Stream(r.content.indexId);
                if (!CanStream(Must(r.header), t.album))
                {
                    throw new Refused(t.album.grade == 200 ? "需要音乐PLUS会员" : "需要音乐会员");
                }
                return Segments(t, r.content.indexId, rate);
            });
            On<SegmentRequest>("FreeTrailGetSegment", r =>
            {
                var (t, rate) = Stream(r.content.indexId);
                return Segments(Trial(t, r.header), r.content.indexId, rate);
            });
            On<GetPaidGoodsRequest>("BoughtAlbum", r =>
            {
                var a = Buyer(r.content.sonySelectId);
                var page = Paged<GetPaidGoodsContentPage, GetPaidGoodsContentItem>(a.Orders.AsEnumerable().Reverse().Select(o =>
                {
                    var al = _albums[o.AlbumId];
                    var tracks = al.cds.SelectMany(cd => cd.tracks).ToList();
                    return new GetPaidGoodsContentItem
                    {
                        orderId = o.OrderId, goodType = "album", acquistionTime = o.Time.ToString("yyyy-MM-dd HH:mm:ss"), paidTraksCount = tracks.Count,
                        album = new GetPaidGoodsContentAlbum
                        {
                            id = al.id, name = al.name, smallIcon = al.icon, largeIcon = al.icon, description = al.description, aritst = al.artist, format = al.format,
                            bitrate = al.rates[0].ToString(), musicNum = tracks.Count, price = al.price, releaseTime = al.releaseTime, canBeDownLoad = "true",
                            tracks = tracks.Select(t => new GetPaidGoodsContentAlbumTracksItem
                            {
                                id = t.id, name = t.name, albumId = al.id, icon = al.icon, size = WavLength(t, al.rates[0]) / 1048576.0, downloadUrl = DownloadUrl(o, t)
                            }).ToList()
                        }
                    };
                }), int.TryParse(r.content.pageNo, out int no) ? no : 0, int.TryParse(r.content.pageSize, out int size) ? size : 0);
                return new GetPaidGoods { result = Ok, content = new GetPaidGoodsContent { page = page } };
            });
            On<GetPaidAlbumDetailRequest>("BoughtAlbumDetail", r =>
            {
                var o = Buyer(r.content.sonySelectId).Orders.FirstOrDefault(x => x.OrderId == r.content.orderId && x.AlbumId.ToString() == r.content.albumId)
                        ?? throw new Refused("订单不存在");
                var al = _albums[o.AlbumId];
                return new GetPaidAlbumDetail
                {
                    result = Ok,
                    content = new GetPaidAlbumDetailContent
                    {
                        album = new GetPaidAlbumDetailContentAlbum
                        {
                            id = al.id, name = al.name, smallIcon = al.icon, largeIcon = al.icon, description = al.description, aritst = al.artist, format = al.format,
                            bitrate = al.rates[0].ToString(), musicNum = al.cds.Sum(cd => cd.tracks.Count), price = al.price, releaseTime = al.releaseTime, canBeDownLoad = "true",
                            tracks = al.cds.SelectMany(cd => cd.tracks.Select(t => new GetPaidAlbumDetailTracksItem
                            {
                                id = t.id, name = t.name, albumId = al.id, albums = al.name, icon = al.icon, workName = cd.workName, duration = t.duration.ToString(),
                                size = WavLength(t, al.rates[0]) / 1048576.0, downloadUrl = DownloadUrl(o, t)
                            })).ToList()
                        }
                    }
                };
            });
        }

        /// <summary>
        /// The track and quality of a play model's indexId (musicId * 10 + the quality's index).
        /// </summary>
        private (DataTrack, DataRate) Stream(int indexId)
        {
            if (!_tracks.TryGetValue(indexId / 10, out var t) || indexId % 10 >= t.album.rates.Count)
            {
                throw new Refused("播放模式不存在");
            }
            return (t, t.album.rates[indexId % 10]);
        }

        private DataTrack Trial(DataTrack t, Header header)
        {
            if (t.trial == null)
            {
                throw new Refused("该曲目没有试听");
            }
            if (t.trial == 1)
            {
                Must(header);
            }
            return t;
        }

        private Segment Segments(DataTrack t, int indexId, DataRate rate)
        {
            int samples = t.duration * rate.sampleRate, count = (samples + FrameSize * SegmentSize - 1) / (FrameSize * SegmentSize);
            return new Segment
            {
                result = Ok,
                content = new SegmentsContent
                {
                    baseUrl = _site + "/segment/" + indexId + "/", names = Oc(Enumerable.Range(0, count).Select(i => i + ".wav")),
                    secretKey = string.Concat(SegmentKey(indexId).Select(b => b.ToString("x2"))), encryptionAlgorithm = "AES-128-ECB",
                    albumId = t.album.id, musicId = t.id, sampleRate = rate.sampleRate, sampleBit = rate.sampleBit, frameSize = FrameSize, segmentSize = SegmentSize,
                    samples = samples, segments = count
                }
            };
        }

        /// <summary>
        /// The stream's key, worked out from its id, so segments cached in an earlier run of this
        /// server still decrypt.
        /// </summary>
        private static byte[] SegmentKey(int indexId)
        {
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.UTF8.GetBytes("segment/" + indexId));
            }
        }

        /// <summary>
        /// Segment n of a stream, encrypted; null when there is no such segment.
        /// </summary>
        private byte[] SegmentFile(int indexId, int n)
        {
            lock (_gate)
            {
                DataTrack t;
                DataRate rate;
                try
                {
                    (t, rate) = Stream(indexId);
                }
                catch (Refused)
                {
                    return null;
                }
                int samples = t.duration * rate.sampleRate, first = n * FrameSize * SegmentSize;
                if (first >= samples)
                {
                    return null;
                }
                var plain = Wav(t, rate, first, Math.Min(FrameSize * SegmentSize, samples - first));
                using (var aes = new RijndaelManaged { Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7, Key = SegmentKey(indexId) })
                {
                    return aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                }
            }
        }

        /// <summary>
        /// A bought track as one WAV file at the album's first quality; null unless the order
        /// holds the track.
        /// </summary>
        private byte[] DownloadFile(string orderId, int trackId)
        {
            lock (_gate)
            {
                var order = _accounts.Values.SelectMany(a => a.Orders).FirstOrDefault(o => o.OrderId == orderId);
                if (order == null || !_tracks.TryGetValue(trackId, out var t) || t.album.id != order.AlbumId)
                {
                    return null;
                }
                return Wav(t, t.album.rates[0], 0, t.duration * t.album.rates[0].sampleRate);
            }
        }

        private string DownloadUrl(Order o, DataTrack t) => _site + "/download/" + o.OrderId + "/" + t.id + ".wav";

        private Account Buyer(string sonySelectId) =>
            sonySelectId != null && _accounts.TryGetValue(sonySelectId, out var a) ? a : throw new Refused("请先登录");

        private static long WavLength(DataTrack t, DataRate rate) => 44 + (long)t.duration * rate.sampleRate * (rate.sampleBit / 8);

        /// <summary>
        /// A mono PCM WAV of the track's tone, samples [first, first + count).
        /// </summary>
        private static byte[] Wav(DataTrack t, DataRate rate, int first, int count)
        {
            int bytes = rate.sampleBit / 8;
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write(36 + count * bytes);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(rate.sampleRate);
            w.Write(rate.sampleRate * bytes);
            w.Write((short)bytes);
            w.Write((short)rate.sampleBit);
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(count * bytes);
            long peak = (1L << (rate.sampleBit - 1)) - 1;
            for (int i = first; i < first + count; i++)
            {
                long sample = (long)(0.3 * peak * Math.Sin(2 * Math.PI * t.tone * i / rate.sampleRate));
                for (int b = 0; b < bytes; b++)
                {
                    w.Write((byte)(sample >> (8 * b)));
                }
            }
            return stream.ToArray();
        }
    }
}
