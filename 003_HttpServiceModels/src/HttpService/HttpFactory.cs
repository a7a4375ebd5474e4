/*
 * Wraps remote API calls as static async methods that each open a CustomWebClient typed to the
 * expected reply, post a request object serialised with ObjectToJson to an address taken from
 * Constant, and return the awaited result. Several methods first build a signing string from
 * selected content fields followed by the header's timestamp, accessKey and nonce. They hash that
 * string with AesHelper.HmacSHA256 under the key in Constant.Hmac and append it to the address as
 * a sign query parameter. No state is kept between calls, because each method creates and disposes
 * its own client, so callers may invoke them in any order and concurrently.
 */
using HttpService.Models.Request;
using HttpService.Models.Response;
using System;
using System.Threading.Tasks;
using HttpService;
using Utilities.AesHelper;
using Utilities.JsonTools;

namespace HttpService
{
    /// <summary>
    /// Static gateway with one method per endpoint; every method follows the same create-client,
    /// post, await, dispose pattern, so a new endpoint is added by copying a method whose signing
    /// needs match and changing the address and types.
    /// </summary>
    public static class HttpFactory
    {
        /// <summary>
        /// Posts a segment request to Constant.SegmentsAddress with a sign parameter computed over
        /// indexId, the header timestamp, accessKey and nonce, and returns the reply typed as
        /// SegmentAddress.
        /// </summary>
        public static async Task<SegmentAddress> GetSegmengAddress(SegmentRequest header)
        {
            // The client's type argument decides the type PostTask yields, so it must match the
            // method's return type; awaiting inside the using block means disposal happens only
            // after the response task has finished.
            using (var client = new CustomWebClient<SegmentAddress>())
            {
                // Despite its name, this variable holds indexId joined with the header timestamp;
                // with indexId "7" and timestamp "100" as strings it becomes "7100".
                var timestamp = header.content.indexId + header.header.timestamp;
                // accessKey and nonce follow in that order; continuing the example with accessKey
                // "k" and nonce "n" gives "7100kn", and any change in order changes the hash.
                var str = timestamp + header.header.accessKey + header.header.nonce;
                // The HMAC is keyed with Constant.Hmac and prefixed with "?sign=" so that plain
                // string concatenation onto the address turns it into a query parameter.
                var sign ="?sign=" + AesHelper.HmacSHA256(str, Constant.Hmac);
                // The address and sign are joined before the Uri constructor runs, which throws
                // UriFormatException if the combined text is not a valid absolute URI; the body is
                // the whole request, header included.
                var task = client.PostTask(new Uri(Constant.SegmentsAddress + sign), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Posts a segment request to the same Constant.SegmentsAddress as GetSegmengAddress but
        /// types the reply as Segment instead of SegmentAddress.
        /// </summary>
        public static async Task<Segment> GetSegmengs(SegmentRequest header)
        {
            using (var client = new CustomWebClient<Segment>())
            {
                var timestamp = header.content.indexId + header.header.timestamp;
                var str = timestamp + header.header.accessKey + header.header.nonce;
                var sign ="?sign=" + AesHelper.HmacSHA256(str, Constant.Hmac);
                var task = client.PostTask(new Uri(Constant.SegmentsAddress), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// This uses the same signing string as GetSegmengAddress, so a change to
        /// one of them belongs in the other as well.
        /// </summary>
        public static async Task<SegmentAddress> GetFreeTrialSegmengAddress(SegmentRequest header)
        {
            using (var client = new CustomWebClient<SegmentAddress>())
            {
                var timestamp = header.content.indexId + header.header.timestamp;
                var str = timestamp + header.header.accessKey + header.header.nonce;
                var sign = "?sign=" + AesHelper.HmacSHA256(str, Constant.Hmac);
                // Identical signing to GetSegmengAddress, but the request goes to
                // Constant.FreeTrailGetSegment.
                var task = client.PostTask(new Uri(Constant.FreeTrailGetSegment + sign), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Posts to Constant.FreeTrailGetSegment like GetFreeTrialSegmengAddress, with the reply
        /// typed as Segment.
        /// </summary>
        public static async Task<Segment> GetFreeTrialSegmengs(SegmentRequest header)
        {
            using (var client = new CustomWebClient<Segment>())
            {
                var timestamp = header.content.indexId + header.header.timestamp;
                var str = timestamp + header.header.accessKey + header.header.nonce;
                var sign = "?sign=" + AesHelper.HmacSHA256(str, Constant.Hmac);
                var task = client.PostTask(new Uri(Constant.FreeTrailGetSegment), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Fetches a page of recommended albums, signing over categoryId, grade, orderby, pageNo,
        /// pageSize and then the three header fields.
        /// </summary>
        public static async Task<AlbumRecommended> GetAlbumRecommended(AlbumRequest header)
        {
            using (var client = new CustomWebClient<AlbumRecommended>())
            {
                // Calling ToString on categoryId makes the left operand a string, so every later +
                // in the chain concatenates instead of adding numbers; with categoryId 3, grade 1,
                // orderby 2, pageNo 1, pageSize 20, timestamp 99, accessKey "k" and nonce "n" the
                // result is "31212099kn".
                var timestamp = header.content.categoryId.ToString() + header.content.grade + header.content.orderby +
                                header.content.pageNo + header.content.pageSize + header.header.timestamp + header.header.accessKey +
                                header.header.nonce;
                // The whole signing string is built in one expression and hashed directly, unlike
                // the segment methods, which build it in two steps.
                var sign = "?sign=" + AesHelper.HmacSHA256(timestamp, Constant.Hmac);

                var task = client.PostTask(new Uri(Constant.GetAlbumRecommended + sign), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Builds the same signing string as GetAlbumRecommended; only the address,
        /// Constant.GetAlbumNewRelease, and the reply type differ.
        /// </summary>
        public static async Task<AlbumNewReleased> GetAlbumNewReleased(AlbumRequest header)
        {
            using (var client = new CustomWebClient<AlbumNewReleased>())
            {
                var timestamp = header.content.categoryId.ToString() + header.content.grade + header.content.orderby +
                                header.content.pageNo + header.content.pageSize + header.header.timestamp + header.header.accessKey +
                                header.header.nonce;
                var sign = "?sign=" + AesHelper.HmacSHA256(timestamp, Constant.Hmac);
                var task = client.PostTask(new Uri(Constant.GetAlbumNewRelease + sign), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Fetches one album's details, signing over albumId followed by the header fields.
        /// </summary>
        public static async Task<AlbumDetail> GetAlbumDetail(AlbumDetailRequest header)
        {
            using (var client = new CustomWebClient<AlbumDetail>())
            {
                // With albumId 42, timestamp "123", accessKey "k" and nonce "n" the signing string
                // is "42123kn"; ToString on albumId again forces concatenation for the rest of the
                // chain.
                var timestamp = header.content.albumId.ToString() +
                                header.header.timestamp + header.header.accessKey +
                                header.header.nonce;
                var sign = "?sign=" + AesHelper.HmacSHA256(timestamp, Constant.Hmac);
                // The sign travels in the query string while the same values also travel in the
                // JSON body.
                var task = client.PostTask(new Uri(Constant.GetAlbumDetail + sign), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call: the CommonRequest is serialised and posted to Constant.GetCategories with
        /// no query string.
        /// </summary>
        public static async Task<SongCategories> GetSongCategories(CommonRequest header)
        {
            using (var client = new CustomWebClient<SongCategories>())
            {
                var task = client.PostTask(new Uri(Constant.GetCategories), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call that posts the category filter to Constant.GetByCategory.
        /// </summary>
        public static async Task<GetMusicByCategory> GetMusicByCategory(GetMusicByCategoryRequest header)
        {
            using (var client = new CustomWebClient<GetMusicByCategory>())
            {
                var task = client.PostTask(new Uri(Constant.GetByCategory), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call to Constant.GetHome that takes only the common header request.
        /// </summary>
        public static async Task<Home> GetHome(CommonRequest header)
        {
            using (var client = new CustomWebClient<Home>())
            {
                var task = client.PostTask(new Uri(Constant.GetHome), header.ObjectToJson());
                return await task;
            }
        }


        /// <summary>
        /// Unsigned call posting the request to Constant.GetHotMusic.
        /// </summary>
        public static async Task<HotMusic> GetHotMusic(HotMusicRequest header)
        {
            using (var client = new CustomWebClient<HotMusic>())
            {
                var task = client.PostTask(new Uri(Constant.GetHotMusic), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call posting the request to Constant.GetRecommendedMusicList.
        /// </summary>
        public static async Task<RecommendedMusicList> GetRecommendedMusicList(RecommendedMusicListRequest header)
        {
            using (var client = new CustomWebClient<RecommendedMusicList>())
            {
                var task = client.PostTask(new Uri(Constant.GetRecommendedMusicList), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Signs over the header fields alone, since a CommonRequest carries no content fields to
        /// include.
        /// </summary>
        public static async Task<GetAlbumCategory> GetAlbumCategory(CommonRequest header)
        {
            using (var client = new CustomWebClient<GetAlbumCategory>())
            {
                // With timestamp "99", accessKey "k" and nonce "n" as strings this gives "99kn",
                // which is then hashed as in the other signed methods.
                var timestamp =
                              header.header.timestamp + header.header.accessKey +
                              header.header.nonce;
                var sign = "?sign=" + AesHelper.HmacSHA256(timestamp, Constant.Hmac);
                var task = client.PostTask(new Uri(Constant.GetAlbumCategory + sign), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Fetches one track's details, signing over musicId followed by the header fields.
        /// </summary>
        public static async Task<SingleDetail> GetSingleDetail(SingleDetailRequest header)
        {
            using (var client = new CustomWebClient<SingleDetail>())
            {
                // With musicId 5, timestamp "99", accessKey "k" and nonce "n" the string is
                // "599kn"; ToString on musicId makes the chain concatenate.
                var timestamp = header.content.musicId.ToString() +
                             header.header.timestamp + header.header.accessKey +
                             header.header.nonce;
                var sign = "?sign=" + AesHelper.HmacSHA256(timestamp, Constant.Hmac);
                var task = client.PostTask(new Uri(Constant.GetSingleDetail + sign), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Builds the same signing string as GetSingleDetail and returns the same SingleDetail
        /// type, but posts to Constant.FreeTrailDetail.
        /// </summary>
        public static async Task<SingleDetail> GetFreeTrialSingleDetail(SingleDetailRequest header)
        {
            using (var client = new CustomWebClient<SingleDetail>())
            {
                var timestamp = header.content.musicId.ToString() +
                                header.header.timestamp + header.header.accessKey +
                                header.header.nonce;
                var sign = "?sign=" + AesHelper.HmacSHA256(timestamp, Constant.Hmac);
                var task = client.PostTask(new Uri(Constant.FreeTrailDetail + sign), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Header-only signing like GetAlbumCategory, posted to Constant.GetAllCategory with the
        /// reply typed as GetAllCategory.
        /// </summary>
        public static async Task<GetAllCategory> GetAllAlbumCategory(CommonRequest header)
        {
            using (var client = new CustomWebClient<GetAllCategory>())
            {
                var timestamp =
                              header.header.timestamp + header.header.accessKey +
                              header.header.nonce;
                var sign = "?sign=" + AesHelper.HmacSHA256(timestamp, Constant.Hmac);
                var task = client.PostTask(new Uri(Constant.GetAllCategory + sign), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call posting the request to Constant.GetSnapsHoot.
        /// </summary>
        public static async Task<GetSnapsHoot> GetSnapsHoot(GetSnapsHootRequest header)
        {
            using (var client = new CustomWebClient<GetSnapsHoot>())
            {
                var task = client.PostTask(new Uri(Constant.GetSnapsHoot), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call that reads album comments from Constant.GetAlbumComment.
        /// </summary>
        public static async Task<AlbumComment> GetAlbumComment(AlbumCommentRequest header)
        {
            using (var client = new CustomWebClient<AlbumComment>())
            {
                var task = client.PostTask(new Uri(Constant.GetAlbumComment), header.ObjectToJson());
                return await task;
            }
        }



        /// <summary>
        /// Unsigned call that posts a new album comment and returns the server's reply as
        /// SaveAlbumComment.
        /// </summary>
        public static async Task<SaveAlbumComment> SaveAlbumComment(SaveAlbumCommentRequest header)
        {
            using (var client = new CustomWebClient<SaveAlbumComment>())
            {
                var task = client.PostTask(new Uri(Constant.SaveAlbumComment), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Reuses the SaveAlbumComment reply type for music list comments; only the request type
        /// and address, Constant.SaveMusicListComment, differ.
        /// </summary>
        public static async Task<SaveAlbumComment> SaveMusicListComment(SaveMusicListCommentRequest header)
        {
            using (var client = new CustomWebClient<SaveAlbumComment>())
            {
                var task = client.PostTask(new Uri(Constant.SaveMusicListComment), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Same reply type again, SaveAlbumComment, for ranking comments posted to
        /// Constant.SaveRankingComment.
        /// </summary>
        public static async Task<SaveAlbumComment> SaveRankingComment(SaveRankingCommentRequest header)
        {
            using (var client = new CustomWebClient<SaveAlbumComment>())
            {
                var task = client.PostTask(new Uri(Constant.SaveRankingComment), header.ObjectToJson());
                return await task;
            }
        }


        /// <summary>
        /// Music list comments are read into the AlbumComment type, so any change to that type
        /// affects album, music list and ranking comment readers alike.
        /// </summary>
        public static async Task<AlbumComment> GetMusicListComment(GetMusicListCommentRequest header)
        {
            using (var client = new CustomWebClient<AlbumComment>())
            {
                var task = client.PostTask(new Uri(Constant.GetMusicListComment), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Ranking comments also share the AlbumComment reply type, posted to
        /// Constant.GetRankingComment.
        /// </summary>
        public static async Task<AlbumComment> GetRankingComment(RankingCommentRequest header)
        {
            using (var client = new CustomWebClient<AlbumComment>())
            {
                var task = client.PostTask(new Uri(Constant.GetRankingComment), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call posting the request to Constant.GetMusicListDetail.
        /// </summary>
        public static async Task<GetMusicListDetail> GetMusicListDetail(GetMusicListDetailRequest header)
        {
            using (var client = new CustomWebClient<GetMusicListDetail>())
            {
                var task = client.PostTask(new Uri(Constant.GetMusicListDetail), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// The three thumb-up methods take the same CommentThumbUpRequest and return
        /// CommentThumbUp; only the target address tells the server which kind of comment is meant.
        /// </summary>
        public static async Task<CommentThumbUp> AlbumCommentThumbUp(CommentThumbUpRequest header)
        {
            using (var client = new CustomWebClient<CommentThumbUp>())
            {
                var task = client.PostTask(new Uri(Constant.AlbumCommentThumbUp), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Same request and reply as AlbumCommentThumbUp, sent to Constant.MusicListCommentThumbUp.
        /// </summary>
        public static async Task<CommentThumbUp> MusicListCommentThumbUp(CommentThumbUpRequest header)
        {
            using (var client = new CustomWebClient<CommentThumbUp>())
            {
                var task = client.PostTask(new Uri(Constant.MusicListCommentThumbUp), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Same request and reply as AlbumCommentThumbUp, sent to Constant.RankingCommentThumbUp.
        /// </summary>
        public static async Task<CommentThumbUp> RankingCommentThumbUp(CommentThumbUpRequest header)
        {
            using (var client = new CustomWebClient<CommentThumbUp>())
            {
                var task = client.PostTask(new Uri(Constant.RankingCommentThumbUp), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Takes no arguments, so no header values are sent and nothing is signed.
        /// </summary>
        public static async Task<GetHotKeywords> GetHotKeywords()
        {
            using (var client = new CustomWebClient<GetHotKeywords>())
            {
                // The body is an empty string rather than serialised JSON, so the POST carries no
                // payload.
                var task = client.PostTask(new Uri(Constant.GetHotKeywords),"");
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call returning the user's collected albums from Constant.GetCollectedAlbum.
        /// </summary>
        public static async Task<CollectedAlbum> GetCollectedAlbums(CollectedAlbumsRequest header)
        {
            using (var client = new CustomWebClient<CollectedAlbum>())
            {
                var task = client.PostTask(new Uri(Constant.GetCollectedAlbum), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call returning collected single songs from Constant.GetCollectedSingleSong.
        /// </summary>
        public static async Task<CollectedSingleSong> GetCollectedSingleSongs(CollectedSingleSongsRequest header)
        {
            using (var client = new CustomWebClient<CollectedSingleSong>())
            {
                var task = client.PostTask(new Uri(Constant.GetCollectedSingleSong), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call returning collected song menus from Constant.GetCollectedSongMenu.
        /// </summary>
        public static async Task<CollectedSongMenu> GetCollectedSongMenus(CollectedSongMenusRequest header)
        {
            using (var client = new CustomWebClient<CollectedSongMenu>())
            {
                var task = client.PostTask(new Uri(Constant.GetCollectedSongMenu), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// The six follow and unfollow methods below come in pairs for albums, music and music
        /// lists; each posts its own request type and returns the shared CommonResponse.
        /// </summary>
        public static async Task<CommonResponse> AlbumFollow(AlbumFollowRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.AlbumFollow), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Counterpart of AlbumFollow, posted to Constant.AlbumRemoveFollow.
        /// </summary>
        public static async Task<CommonResponse> AlbumRemoveFollow(AlbumRemoveFollowRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.AlbumRemoveFollow), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Follows a track via Constant.MusicFollow.
        /// </summary>
        public static async Task<CommonResponse> MusicFollow(MusicFollowRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.MusicFollow), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Counterpart of MusicFollow, posted to Constant.MusicRemoveFollow.
        /// </summary>
        public static async Task<CommonResponse> MusicRemoveFollow(MusicRemoveFollowRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.MusicRemoveFollow), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Follows a music list via Constant.MusicListFollow.
        /// </summary>
        public static async Task<CommonResponse> MusicListFollow(MusicListFollowRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.MusicListFollow), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Counterpart of MusicListFollow, posted to Constant.MusicListRemoveFollow.
        /// </summary>
        public static async Task<CommonResponse> MusicListRemoveFollow(MusicListRemoveFollowRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.MusicListRemoveFollow), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Search across all kinds of results; the address used is Constant.SearchEs.
        /// </summary>
        public static async Task<SearchAll> SearchAll(SearchAllRequest header)
        {
            using (var client = new CustomWebClient<SearchAll>())
            {
                var task = client.PostTask(new Uri(Constant.SearchEs), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Filters albums by category, signing over nine content fields before the header fields.
        /// </summary>
        public static async Task<GetAlbumByCategory> GetAlbumByCategory(GetAlbumByCategoryRequest header)
        {
            using (var client = new CustomWebClient<GetAlbumByCategory>())
            {
                // The fields are joined in the order bitrate, brandId, format, grade, orderby,
                // pId, pageNo, pageSize, subId, then timestamp, accessKey and nonce; reordering
                // any of them changes the hashed string and so the sign.
                var timestamp = header.content.bitrate + header.content.brandId + header.content.format +
                                header.content.grade + header.content.orderby + header.content.pId + header.content.pageNo +
                                header.content.pageSize + header.content.subId+
                                header.header.timestamp + header.header.accessKey +
                                header.header.nonce;
                // Hashed and attached as in the other signed methods, with the key from
                // Constant.Hmac.
                var sign = "?sign=" + AesHelper.HmacSHA256(timestamp, Constant.Hmac);
                var task = client.PostTask(new Uri(Constant.GetAlbumByCategory + sign), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Parameterless like GetHotKeywords; posts an empty body to Constant.GetAlbumBrand.
        /// </summary>
        public static async Task<GetAlbumBrand> GetAlbumBrand()
        {
            using (var client = new CustomWebClient<GetAlbumBrand>())
            {
                // An empty string is sent as the body, so nothing about the caller is included.
                var task = client.PostTask(new Uri(Constant.GetAlbumBrand), "");
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call returning the user's playlists from Constant.GetUserPlayList.
        /// </summary>
        public static async Task<UserPlayList> GetUserPlayLists(CommonRequest header)
        {
            using (var client = new CustomWebClient<UserPlayList>())
            {
                var task = client.PostTask(new Uri(Constant.GetUserPlayList), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call returning one playlist's contents from Constant.GetUserPlaylistDetail.
        /// </summary>
        public static async Task<UserPlaylistDetail> GetUserPlayListDetail(UserPlaylistDetailRequest header)
        {
            using (var client = new CustomWebClient<UserPlaylistDetail>())
            {
                var task = client.PostTask(new Uri(Constant.GetUserPlaylistDetail), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Saves a playlist via Constant.SaveUserPlaylist and returns CommonResponse.
        /// </summary>
        public static async Task<CommonResponse> SaveUserPlayList(SaveUserPlaylistRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.SaveUserPlaylist), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Deletes a playlist via Constant.DeleteUserPlaylist and returns CommonResponse.
        /// </summary>
        public static async Task<CommonResponse> DeleteUserPlayList(DeleteUserPlaylistRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.DeleteUserPlaylist), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call returning BasicInfoResponse from Constant.GetBasicInfo.
        /// </summary>
        public static async Task<BasicInfoResponse> GetBasicInfo(CommonRequest header)
        {
            using (var client = new CustomWebClient<BasicInfoResponse>())
            {
                var task = client.PostTask(new Uri(Constant.GetBasicInfo), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call returning the message list from Constant.GetInternalMessageList.
        /// </summary>
        public static async Task<InternalMessageList> GetInternalMessageList(CommonRequest header)
        {
            using (var client = new CustomWebClient<InternalMessageList>())
            {
                var task = client.PostTask(new Uri(Constant.GetInternalMessageList), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Marks a message as read; shares the MessageStatus reply type with NotifyMessageDeleted.
        /// </summary>
        public static async Task<MessageStatus> NotifyMessageRead(MessageReadRequest header)
        {
            using (var client = new CustomWebClient<MessageStatus>())
            {
                var task = client.PostTask(new Uri(Constant.NotifyMessageRead), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Marks a message as deleted via Constant.NotifyMessageDeleted, returning MessageStatus.
        /// </summary>
        public static async Task<MessageStatus> NotifyMessageDeleted(MessageDeletedRequest header)
        {
            using (var client = new CustomWebClient<MessageStatus>())
            {
                var task = client.PostTask(new Uri(Constant.NotifyMessageDeleted), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Posts the common header to Constant.LogInDevice and returns CommonResponse.
        /// </summary>
        public static async Task<CommonResponse> LogInDevice(CommonRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.LogInDevice), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call posting the version request to Constant.GetVersion.
        /// </summary>
        public static async Task<HiresVersion> GetVersion(HiresVersionRequest header)
        {
            using (var client = new CustomWebClient<HiresVersion>())
            {
                var task = client.PostTask(new Uri(Constant.GetVersion), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call posting to Constant.SearchCondition and returning SearchCondition.
        /// </summary>
        public static async Task<SearchCondition> GetSearchCondition(SearchConditionRequest header)
        {
            using (var client = new CustomWebClient<SearchCondition>())
            {
                var task = client.PostTask(new Uri(Constant.SearchCondition), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call returning discount coupons from Constant.GetUserAvailableDiscountCoupons.
        /// </summary>
        public static async Task<UserAvailableDiscountCoupons> GetUserAvailableDiscountCoupons(GetUserAvailableDiscountCouponsRequest header)
        {
            using (var client = new CustomWebClient<UserAvailableDiscountCoupons>())
            {
                var task = client.PostTask(new Uri(Constant.GetUserAvailableDiscountCoupons), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Experience coupons need only the common header, unlike discount coupons, which take
        /// their own request type.
        /// </summary>
        public static async Task<UserAvailableExperienceCoupons> GetUserAvailableExperienceCoupons(CommonRequest header)
        {
            using (var client = new CustomWebClient<UserAvailableExperienceCoupons>())
            {
                var task = client.PostTask(new Uri(Constant.GetUserAvailableExperienceCoupons), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Posts the exchange request to Constant.ExchangeCoupon and returns
        /// ExchangeCouponResponse.
        /// </summary>
        public static async Task<ExchangeCouponResponse> ExchangeCoupon(ExchangeCouponRequest header)
        {
            using (var client = new CustomWebClient<ExchangeCouponResponse>())
            {
                var task = client.PostTask(new Uri(Constant.ExchangeCoupon), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Posts the activation request to Constant.ActivateExperienceCoupon and returns
        /// ActivateExperienceCouponResponse.
        /// </summary>
        public static async Task<ActivateExperienceCouponResponse> ActivateExperienceCoupon(ActivateExperienceCouponRequest header)
        {
            using (var client = new CustomWebClient<ActivateExperienceCouponResponse>())
            {
                var task = client.PostTask(new Uri(Constant.ActivateExperienceCoupon), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call returning search suggestions from Constant.SearchSuggest.
        /// </summary>
        public static async Task<SearchSuggest> GetSearchSuggest(SearchSuggestRequest header)
        {
            using (var client = new CustomWebClient<SearchSuggest>())
            {
                var task = client.PostTask(new Uri(Constant.SearchSuggest), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Signs over the header fields alone, in the same way as GetAlbumCategory.
        /// </summary>
        public static async Task<FreeTrail> GetFreeTrail(CommonRequest header)
        {
            using (var client = new CustomWebClient<FreeTrail>())
            {
                var timestamp =
                                header.header.timestamp + header.header.accessKey +
                                header.header.nonce;
                var sign = "?sign=" + AesHelper.HmacSHA256(timestamp, Constant.Hmac);
                // The body is an empty string, so the header values reach the server only in
                // hashed form through the sign parameter.
                var task = client.PostTask(new Uri(Constant.FreeTrail + sign), "");
                return await task;
            }
        }

        /// <summary>
        /// Posts the feedback request to Constant.FeedBack and returns CommonResponse.
        /// </summary>
        public static async Task<CommonResponse> FeedBack(FeedBackRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.FeedBack), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// The three Put methods post usage records (played music, clicks, page views) and each
        /// returns CommonResponse.
        /// </summary>
        public static async Task<CommonResponse> PutMusicRecord(PutMusicDataRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.PutMusicRecord), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Posts the click record to Constant.PutClickRecord.
        /// </summary>
        public static async Task<CommonResponse> PutClickRecord(PutClickRecordRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.PutClickRecord), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Posts the page view record to Constant.PutPageViewRecord.
        /// </summary>
        public static async Task<CommonResponse> PutPageViewRecord(PutPageViewRecordRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.PutPageViewRecord), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Unsigned call posting to Constant.DeleteUserTrack and returning CommonResponse.
        /// </summary>
        public static async Task<CommonResponse> DeleteUserTrack(DeleteUserTrackRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.DeleteUserTrack), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Paid goods are read from the address named Constant.BoughtAlbum.
        /// </summary>
        public static async Task<GetPaidGoods> GetPaidGoods(GetPaidGoodsRequest header)
        {
            using (var client = new CustomWebClient<GetPaidGoods>())
            {
                var task = client.PostTask(new Uri(Constant.BoughtAlbum), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Details of a paid album come from Constant.BoughtAlbumDetail.
        /// </summary>
        public static async Task<GetPaidAlbumDetail> GetPaidAlbumDetail(GetPaidAlbumDetailRequest header)
        {
            using (var client = new CustomWebClient<GetPaidAlbumDetail>())
            {
                var task = client.PostTask(new Uri(Constant.BoughtAlbumDetail), header.ObjectToJson());
                return await task;
            }
        }

        /// <summary>
        /// Posts the common header to Constant.Renewal and returns CommonResponse.
        /// </summary>
        public static async Task<CommonResponse> Renewal(CommonRequest header)
        {
            using (var client = new CustomWebClient<CommonResponse>())
            {
                var task = client.PostTask(new Uri(Constant.Renewal), header.ObjectToJson());
                return await task;
            }
        }
    }
}
