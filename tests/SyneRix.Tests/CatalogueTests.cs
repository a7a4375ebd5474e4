/*
 * Runs the catalogue reads of HttpFactory end to end against the server that the ApiServer
 * collection fixture starts, sending every request as user A through the statically imported
 * header. Each test awaits its calls and then asserts result codes, names and ids from the
 * server's data; sequences go through Assert.Equal, so their order is checked too. The play and
 * search tests change the shared server, and what they leave is seen by every later test of the
 * collection.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using HttpService;
using HttpService.Models.Request;
using Xunit;
using static SyneRix.Tests.ApiServerFixture;

namespace SyneRix.Tests
{
    /// <summary>
    /// The catalogue reads, through HttpFactory against the API server's replacement.
    /// </summary>
    [Collection("ApiServer")]
    public class CatalogueTests
    {
        [Fact]
        public async Task HomeFillsEveryLayoutSlotAndTheThreeCharts()
        {
            var home = await HttpFactory.GetHome(new CommonRequest { header = A });

            Assert.Equal("1", home.result.code);
            var c = home.content;
            // The layout lists property names of the home content; each one starting with
            // middleBanners or commonColumn is read by reflection and must be filled. A name with
            // no such property makes GetProperty return null, so the test fails with a
            // NullReferenceException, not an assertion.
            foreach (var key in c.layout.Where(k => k.StartsWith("middleBanners") || k.StartsWith("commonColumn")))
            {
                Assert.NotNull(c.GetType().GetProperty(key).GetValue(c));
            }
            Assert.Equal("编辑推荐", c.commonColumn1.title);
            Assert.Equal("2025-01-10", c.latestReleaseAlbum.releaseTime);
            // The day and month charts must list the same categories in the same order.
            Assert.Equal(c.hotDayMusic.items.Select(i => i.categoryName), c.hotMonthMusic.items.Select(i => i.categoryName));
            Assert.NotEmpty(c.hotWeekMusic.items[0].musiclist);
            // Single demands exactly one top banner of type other, and its content must point at a
            // page of the local test server.
            Assert.StartsWith("http://localhost:8095/page/", c.topBanners.items.Single(i => i.type == "other").content);
        }

        [Fact]
        public async Task RecommendedAndNewAlbumsAreFilteredSortedAndPaged()
        {
            var recommended = await HttpFactory.GetAlbumRecommended(new AlbumRequest { header = A, content = new AlbumRequestContent { orderby = "DS", pageNo = 0, pageSize = 100 } });
            var newest = await HttpFactory.GetAlbumNewReleased(new AlbumRequest { header = A, content = new AlbumRequestContent { orderby = "DS", pageNo = 1, pageSize = 2 } });

            Assert.Equal(new[] { 3, 1 }, recommended.content.items.Select(i => i.albumId));
            Assert.Equal(new[] { 1, 2 }, newest.content.items.Select(i => i.albumId));
        }

        [Fact]
        public async Task SongListCategoriesLeadToTheirLists()
        {
            var categories = await HttpFactory.GetSongCategories(new CommonRequest { header = A });
            var scene = await HttpFactory.GetMusicByCategory(new GetMusicByCategoryRequest { header = A, content = new GetMusicByCategoryRequestContent { categoryId = 1, pageSize = 100 } });
            var recommended = await HttpFactory.GetRecommendedMusicList(new RecommendedMusicListRequest { header = A, content = new RecommendedMusicListRequestContent() });

            Assert.Equal(new[] { "工作", "夜晚" }, categories.content.items[0].sub.Select(s => s.name));
            Assert.Equal(new[] { 2, 3 }, scene.content.items.Select(l => l.musiclistId));
            Assert.Equal(new[] { 1, 2 }, recommended.content.items.Select(l => l.musiclistId));
        }

        [Fact]
        public async Task AlbumCategoriesBrandsAndConditionsFilterTheAlbumList()
        {
            var top = await HttpFactory.GetAlbumCategory(new CommonRequest { header = A });
            var all = await HttpFactory.GetAllAlbumCategory(new CommonRequest { header = A });
            var brands = await HttpFactory.GetAlbumBrand();
            var conditions = await HttpFactory.GetSearchCondition(new SearchConditionRequest { header = A, content = new SearchConditionRequestContent { pageNo = 0, pageSize = 11 } });
            // Sends one album query as user A and returns the list's ids in order, so each
            // condition below is checked by the exact albums it leaves.
            Func<GetAlbumByCategoryRequestContent, Task<int[]>> ids = async c => (await HttpFactory.GetAlbumByCategory(new GetAlbumByCategoryRequest { header = A, content = c }))
                .content.list.Select(a => a.id).ToArray();

            Assert.Equal(new[] { "古典", "爵士", "流行" }, top.content.list.Select(c => c.name));
            Assert.Equal("弦乐", all.content.list[0].sublist[0].items[1].name);
            Assert.Equal(new[] { "全部", "Aurora Classics" }, brands.content.brand.Take(2).Select(b => b.name));
            Assert.Equal(new[] { "全部", "会员", "PLUS会员" }, conditions.content.grade.Select(g => g.name));
            // The bitrate filter with DS order keeps three albums, while category, sub-category
            // and grade together, or a brand alone, leave one.
            Assert.Equal(new[] { 4, 1, 2 }, await ids(new GetAlbumByCategoryRequestContent { orderby = "DS", bitrate = "96kHz/24bit", pageSize = 100 }));
            Assert.Equal(new[] { 2 }, await ids(new GetAlbumByCategoryRequestContent { pId = 1, subId = 102, grade = 200, pageSize = 100 }));
            Assert.Equal(new[] { 3 }, await ids(new GetAlbumByCategoryRequestContent { brandId = 2, pageSize = 100 }));
        }

        [Fact]
        public async Task PlayRecordsMoveATrackUpItsChart()
        {
            // Reads the day chart of category 1 at grade 200 as music ids.
            Func<Task<int[]>> chart = async () => (await HttpFactory.GetHotMusic(new HotMusicRequest { header = A, content = new HotMusicRequestContent { type = "day", categoryId = 1, grade = 200, pageSize = 100 } }))
                .content.items.Select(i => i.musicId).ToArray();
            var before = await chart();
            for (int i = 0; i < 3; i++)
            {
                // The play request takes its own header type, so user A's id is set on it
                // directly; each of the three plays of track 202 must report code 1.
                var played = await HttpFactory.PutMusicRecord(new PutMusicDataRequest { header = new HttpService.Models.PutRecordDataHeader { sonySelectId = "SX1001" }, content = new PutMusicDataRequestContent { musicId = 202, sampleRate = 48000, sampleBit = 24, startTime = "2025-02-01 10:00:00", duration = 9 } });
                Assert.Equal("1", played.result.code);
            }
            var snapshot = await HttpFactory.GetSnapsHoot(new GetSnapsHootRequest { header = A, content = new GetSnapsHootRequestContent { type = "week" } });
            var unknown = await HttpFactory.GetHotMusic(new HotMusicRequest { header = A, content = new HotMusicRequestContent { type = "year" } });

            // Track 202 starts second and is first after the plays; since the server keeps them,
            // this fixed starting order holds only while no earlier test in the same run has
            // played 202.
            Assert.Equal(new[] { 201, 202 }, before);
            Assert.Equal(new[] { 202, 201 }, await chart());
            Assert.Equal(new[] { 103, 101, 102 }, snapshot.content.items.Single(c => c.categoryName == "古典").items.Select(i => i.musicId));
            // An unknown chart type is reported by result code 0, not by an exception.
            Assert.Equal("0", unknown.result.code);
        }

        [Fact]
        public async Task SearchFindsByKeywordAndFiltersAndCountsKeywords()
        {
            // Reads the search count of the hot keyword Etude; Single fails the test if that
            // keyword is missing or listed twice.
            Func<Task<int>> etudeCount = async () => (await HttpFactory.GetHotKeywords()).content.hotKeywords.Single(k => k.keyword == "Etude").searchCount;
            int before = await etudeCount();
            var all = await HttpFactory.SearchAll(new SearchAllRequest { header = A, content = new SearchAllRequestContent { keyword = "Etude", type = "all", pageSize = 100 } });
            var filtered = await HttpFactory.SearchAll(new SearchAllRequest { header = A, content = new SearchAllRequestContent { keyword = "mei hara", type = "album", bitRate = "96kHz/24bit", brandId = 3, pageSize = 100 } });
            var artist = await HttpFactory.SearchAll(new SearchAllRequest { header = A, content = new SearchAllRequestContent { keyword = "Mei Hara", type = "artistQuery", pageSize = 1 } });
            var suggest = await HttpFactory.GetSearchSuggest(new SearchSuggestRequest { header = A, content = new SearchSuggestRequestContent { keyword = "ci", size = 5 } });

            Assert.Equal(new[] { 101, 102, 103 }, all.content.track.content.Select(t => t.musicId));
            Assert.Equal(new[] { 1 }, all.content.album.content.Select(a => a.albumId));
            Assert.Equal(new[] { 4 }, filtered.content.album.content.Select(a => a.albumId));
            Assert.Equal(new[] { 1 }, artist.content.album.content.Select(a => a.albumId));
            // With a page size of one, album 1 is the only album on the page while two pages are
            // reported.
            Assert.Equal(2, artist.content.album.totalPages);
            Assert.Equal("Mei Hara", artist.content.artist.content.Single().name);
            Assert.Equal("City Lights", suggest.content.suggest[0]);
            // The count is read before and after instead of being fixed, and the one search for
            // Etude must have raised it by exactly one.
            Assert.Equal(before + 1, await etudeCount());
        }

        [Fact]
        public async Task VersionNamesTheNewestReleaseAndItsPage()
        {
            var version = await HttpFactory.GetVersion(new HiresVersionRequest { header = A, content = new HiresVersionRequestContent { prodName = "Hi-Res" } });
            var unknown = await HttpFactory.GetVersion(new HiresVersionRequest { header = A, content = new HiresVersionRequestContent { prodName = "Other" } });

            // As Version objects, the text 1.2.0 parses to major 1, minor 2, build 0 and equals
            // new Version(1, 2, 0); a name of 1.2 would leave build at -1 and fail.
            Assert.Equal(new Version(1, 2, 0), new Version(version.content.version.versionName));
            // The download address must really be served, and the page it returns must name the
            // same version.
            Assert.Contains("1.2.0", new System.Net.WebClient().DownloadString(version.content.version.downloadUrl));
            Assert.Equal("0", unknown.result.code);
        }
    }
}
