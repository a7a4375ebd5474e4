/*
 * Tests FileDownload's resumable track download and HttpUpload's form post against the shared API
 * server fixture. Each download test first registers a bought album through the fixture and asks
 * HttpFactory for the paid album detail. It then takes the first track's download URL, so the
 * fixture's server state is what makes that URL valid. The resume test fetches a reference copy
 * with HttpDownload, then has FileDownload finish a quarter-length file. The feedback test posts
 * two forms and reads the server's JSON answer from the out string.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using SharedStructure.ModelBase;
using SharedStructure.Utilitys;
using Xunit;

namespace SyneRix.Tests
{
    /// <summary>
    /// SharedStructure's track download and feedback upload against the API server's replacement.
    /// </summary>
    [Collection("ApiServer")]
    public class SharedStructureTests
    {
        /// <summary>
        /// One fixture instance is shared by the whole ApiServer collection, so data added through
        /// its server is seen by later tests.
        /// </summary>
        private readonly ApiServerFixture _fixture;

        public SharedStructureTests(ApiServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task TrackDownloadResumesReportsProgressAndTakesItsExtension()
        {
            // AddBoughtAlbum returns the order id that the paid detail request must quote, and its
            // second argument pairs with albumId "2" below.
            string orderId = _fixture.Server.AddBoughtAlbum("SX1002", 2);
            var detail = await HttpFactory.GetPaidAlbumDetail(new GetPaidAlbumDetailRequest { header = new DownloadHeader(), content = new GetPaidAlbumDetailRequestContent { albumId = "2", orderId = orderId, type = "album", sonySelectId = "SX1002" } });
            var url = detail.content.album.tracks[0].downloadUrl;
            // GetTempFileName creates an empty file, and deleting it leaves a fresh path, so the
            // reference download does not start from an existing file.
            var whole = Path.GetTempFileName();
            File.Delete(whole);
            Assert.True(HttpDownload.Download(url, whole));
            var expected = File.ReadAllBytes(whole);

            var local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // This writes only the first quarter of the reference bytes, for example 1000 of 4000,
            // to stand for an interrupted download.
            File.WriteAllBytes(local, expected.Take(expected.Length / 4).ToArray());
            // GetPercent is expected to report 25 for the quarter-length file. Precision 0 rounds
            // both values to whole numbers before they are compared.
            Assert.Equal(25, FileDownload.GetPercent(url, local, 1), 0);
            var download = new FileDownload { localfile = local, downloadUrl = url };

            // Download resumes from the partial file. The finished bytes end up under the local
            // path plus ".wav", and nothing remains at the bare path.
            Assert.True(download.Download(url));

            Assert.Equal(100, download.percent);
            Assert.False(File.Exists(local));
            Assert.Equal(expected, File.ReadAllBytes(local + ".wav"));
        }

        [Fact]
        public async Task StoppedDownloadKeepsOrDeletesItsPartialFile()
        {
            string orderId = _fixture.Server.AddBoughtAlbum("SX1002", 2);
            var detail = await HttpFactory.GetPaidAlbumDetail(new GetPaidAlbumDetailRequest { header = new DownloadHeader(), content = new GetPaidAlbumDetailRequestContent { albumId = "2", orderId = orderId, type = "album", sonySelectId = "SX1002" } });
            var url = detail.content.album.tracks[0].downloadUrl;
            // StopDownload is set before Download starts, so both calls are expected to stop and
            // return false. The delete flag decides whether the partial file is left behind.
            var kept = new FileDownload { localfile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), StopDownload = true };
            var deleted = new FileDownload { localfile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), StopDownload = true, delete = true };

            Assert.False(kept.Download(url));
            Assert.False(deleted.Download(url));

            // The kept download leaves its partial file at the bare path, and it has no .wav file
            // because it never completed.
            Assert.True(File.Exists(kept.localfile));
            Assert.False(File.Exists(kept.localfile + ".wav"));
            Assert.False(File.Exists(deleted.localfile));
        }

        [Fact]
        public void FeedbackFormIsPostedAndAnEmptyOneRefused()
        {
            // Fields are set by name before Upload. The second form's empty description is what
            // the server refuses.
            var upload = new HttpUpload();
            upload.SetFieldValue("sonySelectId", "SX1001");
            upload.SetFieldValue("description", "声音断续");
            upload.SetFieldValue("contact", "a@b.example");
            var empty = new HttpUpload();
            empty.SetFieldValue("sonySelectId", "SX1001");
            empty.SetFieldValue("description", "");

            // Both posts are expected to return true, even though the empty form is refused. The
            // refusal shows only in the response text, so callers must read it rather than rely on
            // the bool.
            Assert.True(upload.Upload(Constant.FeedBack, out string sent));
            Assert.True(empty.Upload(Constant.FeedBack, out string refused));

            // Code "1" in the reply marks acceptance, while the empty form's reply carries the
            // server's message asking for feedback text.
            Assert.Contains("\"code\":\"1\"", sent);
            Assert.Contains("请填写反馈内容", refused);
        }
    }
}
