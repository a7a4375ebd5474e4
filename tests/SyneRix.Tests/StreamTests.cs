/*
 * Runs the streaming, free-trial and bought-download flows end to end against the shared API
 * server fixture, using headers imported from ApiServerFixture. The stream tests ask HttpFactory
 * for track detail, pick a play model and request its segment list. They then fetch the first
 * segment through a signed URL, decrypt it with the list's key and check the WAV header fields.
 * The download tests check that HttpDownload resumes a partial file, halts while its static
 * StopDownload flag is set, and returns false for an order the server does not hold. The last test
 * runs its own HttpListener, which always sends the whole body, to cover servers that ignore a
 * resume request.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using SharedStructure.ModelBase;
using Utilities.AesHelper;
using Xunit;
using static SyneRix.Tests.ApiServerFixture;

namespace SyneRix.Tests
{
    /// <summary>
    /// Streaming, the free trial and bought downloads, through HttpFactory, AesHelper and
    /// HttpDownload against the API server's replacement.
    /// </summary>
    [Collection("ApiServer")]
    public class StreamTests
    {
        /// <summary>
        /// One fixture instance is shared with the other ApiServer collection classes, so
        /// memberships and orders added here stay visible to them.
        /// </summary>
        private readonly ApiServerFixture _fixture;

        public StreamTests(ApiServerFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Each call gives a new, unique .wav path in the temp folder without creating the file, so
        /// a download starts with no partial data.
        /// </summary>
        private static string TempFile() => Path.Combine(Path.GetTempPath(), "synerix-" + Guid.NewGuid().ToString("N") + ".wav");

        /// <summary>
        /// Fetches the first segment at its signed URL and decrypts it; returns the WAV bytes.
        /// </summary>
        private static byte[] FirstSegment(HttpService.Models.Response.SegmentsContent s)
        {
            // The segment address is baseUrl plus the first name, signed by AuthEncrypt with "key"
            // before the download.
            var file = TempFile();
            Assert.True(HttpDownload.Download(AesHelper.AuthEncrypt(s.baseUrl + s.names[0], "key"), file));
            // DecryptSegment takes the list's secretKey and returns the path of the decrypted
            // file, which is then read back as bytes.
            return File.ReadAllBytes(AesHelper.DecryptSegment(file, s.secretKey));
        }

        [Fact]
        public async Task MemberStreamsDecryptableWavSegmentsAndCancelsRenewal()
        {
            // Sets membership for SX1002 with grade 200, a term of 30 and renewal on. GetBasicInfo
            // below reports this as grade 200 with isRenewal true.
            _fixture.Server.SetMembership("SX1002", 200, 30, true);
            var info = await HttpFactory.GetBasicInfo(new CommonRequest { header = B });
            // Renewal is called while auto-renewal is on, and the second GetBasicInfo shows that
            // it switched isRenewal off.
            var renewal = await HttpFactory.Renewal(new CommonRequest { header = B });
            var detail = await HttpFactory.GetSingleDetail(new SingleDetailRequest { header = B, content = new SingleDetailRequestContent { musicId = "202" } });
            // The last play model is the one used, and its matching models entry is expected to
            // read WAV 96kHz/24bit.
            var model = detail.content.playModels.Last();
            var request = new SegmentRequest { header = B, content = new SegmentRequestContent { indexId = model.indexId } };
            var segments = (await HttpFactory.GetSegmengs(request)).content;
            var address = await HttpFactory.GetSegmengAddress(request);
            // The same segment content is sent under header A, and the server is expected to
            // refuse it with code "0".
            var unpaid = await HttpFactory.GetSegmengs(new SegmentRequest { header = A, content = request.content });

            Assert.Equal(new object[] { 200, "音乐PLUS会员", true }, new object[] { info.content.grade, info.content.gradeName, info.content.isRenewal });
            Assert.Equal("1", renewal.result.code);
            Assert.False((await HttpFactory.GetBasicInfo(new CommonRequest { header = B })).content.isRenewal);
            Assert.Equal(new object[] { "1", "WAV|96kHz/24bit" }, new object[] { model.permission, detail.content.models.Last().combboxItem });
            // The segments count must equal the length of the names list.
            Assert.Equal(segments.segments, segments.names.Count);
            Assert.Equal(9, segments.time);
            var wav = FirstSegment(segments);
            // In a WAV file, bytes 0 to 3 and 8 to 11 hold RIFF and WAVE, and offset 24 holds the
            // sample rate as a little-endian int.
            Assert.Equal("RIFFWAVE", System.Text.Encoding.ASCII.GetString(wav, 0, 4) + System.Text.Encoding.ASCII.GetString(wav, 8, 4));
            Assert.Equal(96000, BitConverter.ToInt32(wav, 24));
            // The length is a 44-byte header plus frameSize × segmentSize × 3 bytes of data. For
            // example, frameSize 4 and segmentSize 1000 give 44 + 12000 = 12044.
            Assert.Equal(44 + segments.frameSize * segments.segmentSize * 3, wav.Length);
            Assert.Equal("1", address.result.code);
            Assert.Equal("0", unpaid.result.code);
        }

        [Fact]
        public async Task FreeTrialPlaysWithoutUserOnlyWhereItsRightsAllow()
        {
            var trial = await HttpFactory.GetFreeTrail(new CommonRequest { header = Nobody });
            // Trial detail for music 301 is requested under the Nobody header, and its first play
            // model supplies the index for the open segment request.
            var detail = await HttpFactory.GetFreeTrialSingleDetail(new SingleDetailRequest { header = Nobody, content = new SingleDetailRequestContent { musicId = "301" } });
            var open = new SegmentRequest { header = Nobody, content = new SegmentRequestContent { indexId = detail.content.playModels[0].indexId } };
            var segments = (await HttpFactory.GetFreeTrialSegmengs(open)).content;
            var address = await HttpFactory.GetFreeTrialSegmengAddress(open);
            // Index 2010 is expected to need a signed-in header, so Nobody is refused with code
            // "0" and A is accepted with code "1".
            var signedInOnly = new SegmentRequestContent { indexId = 2010 };
            var refused = await HttpFactory.GetFreeTrialSegmengs(new SegmentRequest { header = Nobody, content = signedInOnly });
            var signedIn = await HttpFactory.GetFreeTrialSegmengs(new SegmentRequest { header = A, content = signedInOnly });
            // Music 302 is not among the trial items, so its trial detail comes back with code
            // "0".
            var notTrial = await HttpFactory.GetFreeTrialSingleDetail(new SingleDetailRequest { header = Nobody, content = new SingleDetailRequestContent { musicId = "302" } });

            // Items are turned into musicId:rights strings and sorted, so the check does not
            // depend on the server's order. Only 201 carries rights 1.
            Assert.Equal(new[] { "101:0", "201:1", "301:0" }, trial.content.items.Select(i => i.musicId + ":" + i.rights).OrderBy(s => s));
            Assert.Equal("1", detail.content.playModels[0].permission);
            // The decrypted trial segment is a WAV with sample rate 44100 at offset 24.
            Assert.Equal(44100, BitConverter.ToInt32(FirstSegment(segments), 24));
            Assert.Equal("1", address.result.code);
            Assert.Equal(new[] { "0", "1", "0" }, new[] { refused.result.code, signedIn.result.code, notTrial.result.code });
        }

        [Fact]
        public async Task BoughtAlbumTracksDownloadResumeAndStop()
        {
            string orderId = _fixture.Server.AddBoughtAlbum("SX1002", 3);
            // A large page is requested so the order added above can be found among orders added
            // by other tests.
            var goods = await HttpFactory.GetPaidGoods(new GetPaidGoodsRequest { header = new DownloadHeader { manufacturer = "m", sdkNo = "1.0" }, content = new GetPaidGoodsRequestContent { sonySelectId = "SX1002", pageNo = "0", pageSize = "999" } });
            var order = goods.content.page.content.Single(o => o.orderId == orderId);
            // The order's goodType is passed as type, so the detail request uses the kind that the
            // server recorded.
            var detail = await HttpFactory.GetPaidAlbumDetail(new GetPaidAlbumDetailRequest { header = new DownloadHeader(), content = new GetPaidAlbumDetailRequestContent { albumId = "3", orderId = orderId, type = order.goodType, sonySelectId = "SX1002" } });
            var album = await HttpFactory.GetAlbumDetail(new AlbumDetailRequest { header = B, content = new AlbumDetailRequestContent { albumId = "3" } });
            var url = detail.content.album.tracks[1].downloadUrl;

            Assert.Equal(new[] { 301, 302, 303 }, order.album.tracks.Select(t => t.id));
            Assert.Equal(".wav", Path.GetExtension(url));
            Assert.Equal("44.1kHz/16bit", album.content.bitrate);
            // Once the album is bought, none of its model entries should contain the purchase
            // wording.
            Assert.DoesNotContain(album.content.models, m => m.combboxItem.Contains("购买"));

            var whole = TempFile();
            Assert.True(HttpDownload.Download(url, whole));
            var expected = File.ReadAllBytes(whole);
            // There are 7 × 44100 frames of 2 bytes after a 44-byte header, so 44 + 617400 =
            // 617444 bytes.
            Assert.Equal(44 + 7 * 44100 * 2, expected.Length);

            var resumed = TempFile();
            // A 1000-byte prefix makes Download continue from byte 1000, and the result must still
            // equal the full reference copy.
            File.WriteAllBytes(resumed, expected.Take(1000).ToArray());
            Assert.True(HttpDownload.Download(url, resumed));
            Assert.Equal(expected, File.ReadAllBytes(resumed));

            var stopped = TempFile();
            // StopDownload is static, so it is reset in finally to keep a failed assertion from
            // halting every later download in the collection.
            HttpDownload.StopDownload = true;
            try
            {
                Assert.False(HttpDownload.Download(url, stopped));
            }
            finally
            {
                HttpDownload.StopDownload = false;
            }
            // The stopped file must be shorter than the full track, and a second call without the
            // flag completes it to the exact bytes.
            Assert.True(new FileInfo(stopped).Length < expected.Length);
            Assert.True(HttpDownload.Download(url, stopped));
            Assert.Equal(expected, File.ReadAllBytes(stopped));

            // Once its order id is replaced, the URL is refused. Download must return false both
            // for a fresh path and for a path holding a partial prefix.
            Assert.False(HttpDownload.Download(url.Replace(orderId, "O1"), TempFile()));
            var missing = TempFile();
            File.WriteAllBytes(missing, expected.Take(1000).ToArray());
            Assert.False(HttpDownload.Download(url.Replace(orderId, "O1"), missing));
        }

        [Fact]
        public void ResumeFromAServerThatIgnoresRangeOrSendsNoLengthGetsTheWholeFile()
        {
            // The body is 3000 bytes counting 0 to 255 over and over, so a resume that starts at
            // the wrong offset would change the content.
            var body = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:8096/");
            listener.Start();
            // This loop answers every request with the full body and ignores any range. The
            // /chunked path sends no Content-Length, while other paths declare it.
            Task.Run(() =>
            {
                while (true)
                {
                    var c = listener.GetContext();
                    c.Response.SendChunked = c.Request.Url.AbsolutePath == "/chunked";
                    if (!c.Response.SendChunked) c.Response.ContentLength64 = body.Length;
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            });
            try
            {
                foreach (var path in new[] { "/whole", "/chunked" })
                {
                    var file = TempFile();
                    // A 1000-byte prefix exists locally, but the server sends all 3000 bytes.
                    // Download is expected to end with exactly the body rather than appending it
                    // after the prefix.
                    File.WriteAllBytes(file, body.Take(1000).ToArray());
                    Assert.True(HttpDownload.Download("http://localhost:8096" + path, file));
                    Assert.Equal(body, File.ReadAllBytes(file));
                }
                // FileDownload gets the same check through a .wav URL, with the result under the
                // local path plus ".wav".
                var track = new FileDownload { localfile = TempFile() };
                File.WriteAllBytes(track.localfile, body.Take(1000).ToArray());
                Assert.True(track.Download("http://localhost:8096/whole.wav"));
                Assert.Equal(body, File.ReadAllBytes(track.localfile + ".wav"));
            }
            finally
            {
                // Closing the listener frees the port for later runs.
                listener.Close();
            }
        }
    }
}
