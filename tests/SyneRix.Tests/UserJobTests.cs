/*
 * Tests the user-state jobs of HttpFactory against the shared API server fixture: follows,
 * comments and thumbs-up, playlists, messages, records and feedback, billing and coupons. Most
 * tests change state with one call and read it back through a different list or detail call.
 * Several undo their change at the end, because the fixture's data is shared by every test in the
 * ApiServer collection and later checks assume it. One test builds a CustomWebClient directly to
 * show how a transport failure is reported instead of thrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using Xunit;
using static SyneRix.Tests.ApiServerFixture;

namespace SyneRix.Tests
{
    /// <summary>
    /// The jobs that change or read a user's state, through HttpFactory against the API server's
    /// replacement.
    /// </summary>
    [Collection("ApiServer")]
    public class UserJobTests
    {
        /// <summary>
        /// One fixture instance is shared across the ApiServer collection, so data saved here is
        /// seen by later tests on the same server.
        /// </summary>
        private readonly ApiServerFixture _fixture;

        public UserJobTests(ApiServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task AlbumFollowShowsInDetailAndCollectedAlbumsUntilRemoved()
        {
            // The requests are built once and reused, so the same detail and collected lists can
            // be read before and after the follow is removed. pageSize 100 keeps all collected
            // albums on one page.
            var detail = new AlbumDetailRequest { header = A, content = new AlbumDetailRequestContent { albumId = "1" } };
            var collected = new CollectedAlbumsRequest { header = A, content = new CollectedAlbumsRequestContent { pageSize = 100 } };

            // isFollow 1 marks album 1 as followed, and code "1" means the server accepted it.
            Assert.Equal("1", (await HttpFactory.AlbumFollow(new AlbumFollowRequest { header = A, content = new AlbumFollowRequestContent { albumId = 1, isFollow = 1 } })).result.code);
            var followed = await HttpFactory.GetAlbumDetail(detail);
            var list = await HttpFactory.GetCollectedAlbums(collected);
            // Removing the follow restores the shared state, which the last two asserts confirm
            // through the detail flag and the collected count.
            await HttpFactory.AlbumRemoveFollow(new AlbumRemoveFollowRequest { header = A, content = new AlbumRemoveFollowRequestContent { albumIdList = new[] { 1 } } });

            // Album detail is expected to arrive unencrypted, with every CD entry of type CD1.
            // Album 1's last model entry is expected to be the purchase-download item.
            Assert.False(followed.contentEncryption);
            Assert.Equal(1, followed.content.isFollow);
            Assert.Equal(new[] { "CD1" }, followed.content.cdList.Select(cd => cd.type).Distinct());
            Assert.Equal("购买下载", followed.content.models.Last().combboxItem);
            Assert.Equal(new[] { 1 }, list.content.list.Select(a => a.albumId));
            Assert.Equal(0, (await HttpFactory.GetAlbumDetail(detail)).content.isFollow);
            // totalCount 0 holds only if no other follow on this header is left in place.
            Assert.Equal(0, (await HttpFactory.GetCollectedAlbums(collected)).content.totalCount);
        }

        [Fact]
        public async Task TrackFollowShowsInListsAndCollectedSongsUntilUnfollowed()
        {
            // follow toggles one track by id, with 1 to follow and 0 to unfollow. collected
            // returns the collected ids in the server's order.
            Func<int, int, Task> follow = (id, on) => HttpFactory.MusicFollow(new MusicFollowRequest { header = A, content = new MusicFollowRequestContent { musicId = id, isFollow = on } });
            Func<Task<int[]>> collected = async () => (await HttpFactory.GetCollectedSingleSongs(new CollectedSingleSongsRequest { header = A, content = new CollectedSingleSongsRequestContent { pageSize = 100 } }))
                .content.list.Select(t => t.musicId).ToArray();

            await follow(101, 1);
            await follow(102, 1);
            // The list detail is read while tracks 101 and 102 are followed, so its isfollow flags
            // are captured before the unfollows below.
            var list = await HttpFactory.GetMusicListDetail(new GetMusicListDetailRequest { header = A, content = new GetMusicListDetailRequestAlbumRequestContent { musiclistId = 1 } });
            // The newest follow comes first: 102, followed last, is listed before 101.
            Assert.Equal(new[] { 102, 101 }, await collected());
            // Two ways of clearing a follow are used: MusicFollow with 0, and MusicRemoveFollow
            // with an id list. The collected list must end up empty.
            await follow(101, 0);
            await HttpFactory.MusicRemoveFollow(new MusicRemoveFollowRequest { header = A, content = new MusicRemoveFollowRequestContent { musicIdList = new[] { 102 } } });

            // isfollow comes back as text rather than a bool, so the comparison is against the
            // strings.
            Assert.Equal(new[] { "true", "false", "false" }, list.content.ret.musicList.Select(t => t.isfollow));
            Assert.Empty(await collected());
        }

        [Fact]
        public async Task MusicListFollowShowsInDetailAndCollectedMenusUntilRemoved()
        {
            var detail = new GetMusicListDetailRequest { header = A, content = new GetMusicListDetailRequestAlbumRequestContent { musiclistId = 2 } };

            // Music list 2 is followed before the reads, then the follow is removed so the last
            // detail read shows it cleared.
            await HttpFactory.MusicListFollow(new MusicListFollowRequest { header = A, content = new MusicListFollowRequestContent { musiclistId = 2, isFollow = 1 } });
            var followed = await HttpFactory.GetMusicListDetail(detail);
            var menus = await HttpFactory.GetCollectedSongMenus(new CollectedSongMenusRequest { header = A, content = new CollectedSongMenusRequestContent { pageSize = 100 } });
            await HttpFactory.MusicListRemoveFollow(new MusicListRemoveFollowRequest { header = A, content = new MusicListRemoveFollowRequestContent { musiclistIdList = new[] { 2 } } });

            Assert.True(followed.content.ret.isFollow);
            // List 2 is expected to be the only collected menu, and it holds 4 tracks.
            Assert.Equal(4, menus.content.list.Single().count);
            Assert.False((await HttpFactory.GetMusicListDetail(detail)).content.ret.isFollow);
        }

        [Fact]
        public async Task AlbumCommentComesBackAndThumbsUpCountIt()
        {
            // The comment is saved under A with an empty title, and B then thumbs it up and reads
            // it back.
            var saved = await HttpFactory.SaveAlbumComment(new SaveAlbumCommentRequest { header = A, content = new SaveAlbumCommentRequestContent { albumId = 3, title = "", content = "Swings well" } });
            await HttpFactory.AlbumCommentThumbUp(new CommentThumbUpRequest { header = B, content = new CommentThumbUpContent { commentId = saved.content.commentId, isThumbUp = true } });
            var seenByB = await HttpFactory.GetAlbumComment(new AlbumCommentRequest { header = B, content = new AlbumCommentRequestContent { albumId = 3, pageSize = 100 } });
            var detail = await HttpFactory.GetAlbumDetail(new AlbumDetailRequest { header = A, content = new AlbumDetailRequestContent { albumId = "3" } });

            // Single on the id returned by the save picks this comment out of any others on album
            // 3.
            var comment = seenByB.content.item.Single(c => c.commentId == saved.content.commentId);
            // thumbUpCount 1 and isThumbUp "true" reflect B's own thumb-up as B sees it. isThumbUp
            // is text.
            Assert.Equal(new object[] { "Swings well", "Lin", 1, "true" }, new object[] { comment.content, comment.nickName, comment.thumbUpCount, comment.isThumbUp });
            // hasComment on the album detail is expected to equal totalRow, the comment count from
            // the comment list.
            Assert.Equal(seenByB.content.totalRow, detail.content.hasComment);
        }

        [Fact]
        public async Task MusicListAndRankingCommentsComeBackAndThumbsUpToggle()
        {
            var onList = await HttpFactory.SaveMusicListComment(new SaveMusicListCommentRequest { header = A, content = new SaveMusicListCommentRequestContent { musiclistId = 1, title = "", content = "Calm" } });
            var onChart = await HttpFactory.SaveRankingComment(new SaveRankingCommentRequest { header = A, content = new SaveRankingCommentRequestContent { categoryId = 2, type = "week", title = "", content = "Good week" } });
            // The ranking comment is thumbed up and then down, so its count returns to 0, while
            // the music list comment keeps its thumb-up.
            await HttpFactory.MusicListCommentThumbUp(new CommentThumbUpRequest { header = A, content = new CommentThumbUpContent { commentId = onList.content.commentId, isThumbUp = true } });
            await HttpFactory.RankingCommentThumbUp(new CommentThumbUpRequest { header = A, content = new CommentThumbUpContent { commentId = onChart.content.commentId, isThumbUp = true } });
            await HttpFactory.RankingCommentThumbUp(new CommentThumbUpRequest { header = A, content = new CommentThumbUpContent { commentId = onChart.content.commentId, isThumbUp = false } });
            var listComments = await HttpFactory.GetMusicListComment(new GetMusicListCommentRequest { header = A, content = new GetMusicListCommentRequestContent { musiclistId = 1, pageSize = 100 } });
            var chartComments = await HttpFactory.GetRankingComment(new RankingCommentRequest { header = A, content = new RankingCommentRequestContent { categoryId = 2, type = "week", pageSize = 100 } });
            // A music list comment id sent to the album thumb-up endpoint is refused with code
            // "0", so each kind of comment needs its own endpoint.
            var wrongKind = await HttpFactory.AlbumCommentThumbUp(new CommentThumbUpRequest { header = A, content = new CommentThumbUpContent { commentId = onList.content.commentId, isThumbUp = true } });

            Assert.Equal("true", listComments.content.item.Single(c => c.commentId == onList.content.commentId).isThumbUp);
            Assert.Equal(0, chartComments.content.item.Single(c => c.content == "Good week").thumbUpCount);
            Assert.Equal("0", wrongKind.result.code);
        }

        [Fact]
        public async Task PlaylistIsCreatedRenamedFilledEmptiedAndDeleted()
        {
            // save returns only the result code. playlistId 0 creates a new list, and musicIds is
            // a comma-separated string ending in a comma.
            Func<int, string, string, Task<string>> save = async (id, name, ids) => (await HttpFactory.SaveUserPlayList(new SaveUserPlaylistRequest { header = A, content = new SaveUserPlaylistRequestContent { playlistId = id, name = name, musicIds = ids } })).result.code;
            // mine returns this header's only playlist or null. SingleOrDefault throws if two
            // exist, so the test relies on starting with none.
            Func<Task<HttpService.Models.Response.UserPlayListItem>> mine = async () => (await HttpFactory.GetUserPlayLists(new CommonRequest { header = A })).content.list.SingleOrDefault();

            // The playlist is created with 101 and 301, and its id is then read from the list
            // because save does not return it.
            Assert.Equal("1", await save(0, "通勤", "101,301,"));
            int id = (await mine()).playlistId;
            // Saving with empty musicIds and a new name is accepted, and the next save adds 402
            // and 101. After 101 is deleted, the detail holds 301 and then 402.
            Assert.Equal("1", await save(id, "上班", ""));
            Assert.Equal("1", await save(id, "上班", "402,101,"));
            // An empty name is refused with code "0", even when a track id is given.
            Assert.Equal("0", await save(0, "", "101,"));
            await HttpFactory.DeleteUserTrack(new DeleteUserTrackRequest { header = A, content = new DeleteUserTrackRequestRequestContent { playlistId = id, musicId = 101 } });
            var detail = await HttpFactory.GetUserPlayListDetail(new UserPlaylistDetailRequest { header = A, content = new UserPlaylistDetailRequestContent { playlistId = id } });
            Assert.Equal("上班", (await mine()).name);
            await HttpFactory.DeleteUserPlayList(new DeleteUserPlaylistRequest { header = A, content = new DeleteUserPlaylistRequestContent { playlistIdList = new[] { id } } });

            Assert.Equal(new[] { 301, 402 }, detail.content.list.Select(t => t.musicId));
            // Track 301 is expected not to allow streaming play in this playlist.
            Assert.False(detail.content.list[0].canStreamingPlay);
            // Deleting the list leaves this header with no playlist again, which is the state mine
            // needs at the start.
            Assert.Null(await mine());
        }

        [Fact]
        public async Task MessagesAreMarkedReadAndDeleted()
        {
            // messages fetches a fresh list on each call so that status changes show up. Status 0
            // is unread.
            Func<Task<HttpService.Models.Response.MessageItem[]>> messages = async () => (await HttpFactory.GetInternalMessageList(new CommonRequest { header = A })).content.list.ToArray();

            Assert.All(await messages(), m => Assert.Equal(0, m.status));
            var read = await HttpFactory.NotifyMessageRead(new MessageReadRequest { header = A, content = new MessageRequestContent { messageId = 2 } });
            await HttpFactory.NotifyMessageDeleted(new MessageDeletedRequest { header = A, content = new MessageRequestContent { messageId = 3 } });
            // Deleting message 3 a second time is refused with code "0", because it is already
            // gone.
            var again = await HttpFactory.NotifyMessageDeleted(new MessageDeletedRequest { header = A, content = new MessageRequestContent { messageId = 3 } });

            Assert.Equal("1", read.result.code);
            // Two messages remain after the deletion. The unread one comes first, and message 2,
            // now read, has status 1.
            Assert.Equal(new[] { 0, 1 }, (await messages()).Select(m => m.status));
            Assert.Equal("0", again.result.code);
        }

        [Fact]
        public async Task RecordsAreKeptAndFeedbackNeedsAText()
        {
            // Record calls take their own header carrying sonySelectId, manufacturer, channel and
            // sdkNo.
            var header = new PutRecordDataHeader { sonySelectId = "SX1001", manufacturer = "m", channel = "win", sdkNo = "1.0" };
            var click = await HttpFactory.PutClickRecord(new PutClickRecordRequest { header = header, content = new PutClickRecordRequestContent { position = "top", no = 1, bannerId = 3, name = "Blue Hours" } });
            var view = await HttpFactory.PutPageViewRecord(new PutPageViewRecordRequest { header = header, content = new PutPageViewRecordRequestContent { name = "首页" } });
            var feedback = await HttpFactory.FeedBack(new FeedBackRequest { sonySelectId = "SX1001", description = "Works", contact = "lin@example.com", appVersion = "1.1.0" });
            // A description made only of a space counts as empty and is refused with code "0".
            var empty = await HttpFactory.FeedBack(new FeedBackRequest { sonySelectId = "SX1001", description = " " });
            var device = await HttpFactory.LogInDevice(new CommonRequest { header = A });

            // Codes are compared in call order: click, page view, feedback, blank feedback and
            // device login.
            Assert.Equal(new[] { "1", "1", "1", "0", "1" }, new[] { click, view, feedback, empty, device }.Select(r => r.result.code));
        }

        [Fact]
        public async Task AFailedRequestGivesCodeZeroWithItsMessage()
        {
            // A file URI to a missing folder makes the post fail. PostTask is expected to return a
            // response with code "0" and the path in msg rather than throw, and using disposes the
            // client.
            using (var client = new CustomWebClient<HttpService.Models.Response.CommonResponse>())
            {
                var failed = await client.PostTask(new Uri("file:///no/such/folder/x"), "{}");

                Assert.Equal("0", failed.result.code);
                Assert.Contains("/no/such/folder/x", failed.result.msg);
            }
        }

        [Fact]
        public async Task BillingAnswersUnpaidAndRequestsWithoutUserAreRefused()
        {
            // For this header, GetBasicInfo is expected to report grade 0 with an empty grade name
            // and an empty end date.
            var info = await HttpFactory.GetBasicInfo(new CommonRequest { header = A });
            var renewal = await HttpFactory.Renewal(new CommonRequest { header = A });
            // SX1001 holds no orders, so the paid goods page is empty.
            var bought = await HttpFactory.GetPaidGoods(new GetPaidGoodsRequest { header = new DownloadHeader(), content = new GetPaidGoodsRequestContent { sonySelectId = "SX1001", pageNo = "0", pageSize = "999" } });
            var exchange = await HttpFactory.ExchangeCoupon(new ExchangeCouponRequest { header = A, content = new ExchangeCouponRequestContent { couponCode = "NO-SUCH-CODE" } });
            var activate = await HttpFactory.ActivateExperienceCoupon(new ActivateExperienceCouponRequest { header = A, content = new ActivateExperienceCouponRequestContent { couponId = 1 } });
            // Requests under Nobody are refused. The playlist call gives code "0" with the login
            // message, and the exchange call puts the same message in content.error.
            var anonymous = await HttpFactory.GetUserPlayLists(new CommonRequest { header = Nobody });
            var anonymousExchange = await HttpFactory.ExchangeCoupon(new ExchangeCouponRequest { header = Nobody, content = new ExchangeCouponRequestContent { couponCode = "X" } });

            Assert.Equal(new object[] { 0, "", "" }, new object[] { info.content.grade, info.content.gradeName, info.content.endDataString });
            Assert.Equal("您没有开通自动续费", renewal.result.msg);
            Assert.Empty(bought.content.page.content);
            // A bad code is reported in content, with isSuccessful false and an error text, not
            // through result.code.
            Assert.Equal(new object[] { false, "兑换码无效" }, new object[] { exchange.content.isSuccessful, exchange.content.error });
            Assert.False(activate.content.isSuccessful);
            Assert.Equal(new[] { "0", "请先登录" }, new[] { anonymous.result.code, anonymous.result.msg });
            Assert.Equal("请先登录", anonymousExchange.content.error);
        }

        [Fact]
        public async Task ExchangedCouponsAreListedAndAnExperienceCouponGrantsMembership()
        {
            // Two codes are registered: a 7-day experience coupon, and a discount coupon at rate
            // 0.8 whose last argument, 100, ties it to grade 100 in the queries below.
            _fixture.Server.AddCouponCode("EXP-7", "7天体验", 7);
            _fixture.Server.AddCouponCode("OFF-8", "八折券", 0, 0.8, 100);
            Func<string, Task<HttpService.Models.Response.ExchangeCouponResponse>> exchange = code => HttpFactory.ExchangeCoupon(new ExchangeCouponRequest { header = B, content = new ExchangeCouponRequestContent { couponCode = code } });

            Assert.True((await exchange("EXP-7")).content.isSuccessful);
            Assert.True((await exchange("OFF-8")).content.isSuccessful);
            // EXP-7, already exchanged by B, fails the second time.
            Assert.False((await exchange("EXP-7")).content.isSuccessful);
            var experience = (await HttpFactory.GetUserAvailableExperienceCoupons(new CommonRequest { header = B })).content.items.Single();
            // Asking for discounts at grade 200 lists none, while grade 100 lists the 0.8 coupon.
            var discounts = await HttpFactory.GetUserAvailableDiscountCoupons(new GetUserAvailableDiscountCouponsRequest { header = B, content = new GetUserAvailableDiscountCouponsRequestContent { grade = 200 } });
            // The experience coupon is activated by its id. Afterwards it is gone from the
            // available list, and the account reports a non-overdue membership.
            var activated = await HttpFactory.ActivateExperienceCoupon(new ActivateExperienceCouponRequest { header = B, content = new ActivateExperienceCouponRequestContent { couponId = experience.couponId } });
            var info = await HttpFactory.GetBasicInfo(new CommonRequest { header = B });

            Assert.Equal(7, experience.experienceDays);
            Assert.Empty(discounts.content.items);
            Assert.Equal(0.8, (await HttpFactory.GetUserAvailableDiscountCoupons(new GetUserAvailableDiscountCouponsRequest { header = B, content = new GetUserAvailableDiscountCouponsRequestContent { grade = 100 } })).content.items.Single().discountRate);
            Assert.True(activated.content.isSuccessful);
            // The test uses >= because B may already hold grade 200 from the stream test's
            // SetMembership.
            Assert.True(info.content.grade >= 100);
            Assert.Equal("false", info.content.isOverdue);
            Assert.Empty((await HttpFactory.GetUserAvailableExperienceCoupons(new CommonRequest { header = B })).content.items);
        }
    }
}
