// Replacement of the vendor's API server: sign-in stand-in, and the jobs that change a user's state
// (follows, comments, thumbs-up, playlists, messages, records, feedback) or read it (collections,
// membership, coupons, bought albums). Billing answers unpaid unless a test has set it (Server.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;

namespace ApiServer
{
    public partial class Server
    {
        private readonly Dictionary<string, List<Comment>> _comments = new Dictionary<string, List<Comment>>();
        private readonly Dictionary<string, object> _couponCodes = new Dictionary<string, object>();
        private readonly List<Record> _records = new List<Record>();

        public class LogInRequest
        {
            public string phoneNo { get; set; }
            public string password { get; set; }
        }

        public class LogInReply
        {
            public ResponseResult result { get; set; }
            public LogInContent content { get; set; }
        }

        public class LogInContent
        {
            public LogInUser user { get; set; }
        }

        public class LogInUser
        {
            public string sonySelectId { get; set; }
            public string userName { get; set; }
            public string userIcon { get; set; }
            public int id { get; set; }
            public string phoneNo { get; set; }
            public string email { get; set; }
            public int emailverified { get; set; }
            public string gradeName { get; set; }
            public string endData { get; set; }
            public bool isRenewal { get; set; }
        }

        private void RegisterUserJobs()
        {
            On<LogInRequest>("LogInPhone", LogIn);
            On<LogInRequest>("LogInMode", LogIn);
            On<CommonRequest>("LogInDevice", r =>
            {
                Must(r.header).Devices++;
                return Done("");
            });

            On<SaveAlbumCommentRequest>("SaveAlbumComment", r => Save("album" + Album(r.content.albumId).id, r.header, r.content.title, r.content.content));
            On<SaveMusicListCommentRequest>("SaveMusicListComment", r => Save("musiclist" + MusicList(r.content.musiclistId).id, r.header, r.content.title, r.content.content));
            On<SaveRankingCommentRequest>("SaveRankingComment", r => Save(RankingKey(r.content.categoryId, r.content.type), r.header, r.content.title, r.content.content));
            On<CommentThumbUpRequest>("AlbumCommentThumbUp", r => ThumbUp("album", r));
            On<CommentThumbUpRequest>("MusicListCommentThumbUp", r => ThumbUp("musiclist", r));
            On<CommentThumbUpRequest>("RankingCommentThumbUp", r => ThumbUp("ranking", r));

            On<AlbumFollowRequest>("AlbumFollow", r => Follow(Must(r.header).Albums, Album(r.content.albumId).id, r.content.isFollow == 1));
            On<MusicFollowRequest>("MusicFollow", r => Follow(Must(r.header).Tracks, Track(r.content.musicId).id, r.content.isFollow == 1));
            On<MusicListFollowRequest>("MusicListFollow", r => Follow(Must(r.header).MusicLists, MusicList(r.content.musiclistId).id, r.content.isFollow == 1));
            On<AlbumRemoveFollowRequest>("AlbumRemoveFollow", r => Unfollow(Must(r.header).Albums, r.content.albumIdList));
            On<MusicRemoveFollowRequest>("MusicRemoveFollow", r => Unfollow(Must(r.header).Tracks, r.content.musicIdList));
            On<MusicListRemoveFollowRequest>("MusicListRemoveFollow", r => Unfollow(Must(r.header).MusicLists, r.content.musiclistIdList));
            On<CollectedAlbumsRequest>("GetCollectedAlbum", r =>
            {
                var albums = Must(r.header).Albums.Select(id => _albums[id]).Where(al => InCategory(al, r.content.categoryId, 0) && InGrade(al, r.content.grade)).ToList();
                return new CollectedAlbum
                {
                    result = Ok,
                    content = new CollectedAlbumContent
                    {
                        totalCount = albums.Count,
                        list = Oc(Page(albums, r.content.pageNo, r.content.pageSize).Select(al => new CollectedAlbumItem
                        {
                            albumId = al.id, name = al.name, artist = al.artist, promotion = al.promotion, icon = al.icon, isHot = al.isHot, isPlus = al.isPlus, isHiRes = al.isHiRes
                        }))
                    }
                };
            });
            On<CollectedSingleSongsRequest>("GetCollectedSingleSong", r =>
            {
                var tracks = Must(r.header).Tracks.Select(id => _tracks[id]).Where(t => InCategory(t.album, r.content.categoryId, 0) && InGrade(t.album, r.content.grade)).ToList();
                return new CollectedSingleSong
                {
                    result = Ok,
                    content = new CollectedSingleSongContent
                    {
                        totalCount = tracks.Count,
                        list = Oc(Page(tracks, r.content.pageNo, r.content.pageSize).Select(t => new CollectedSingleSongItem
                        {
                            musicId = t.id, name = t.name, artist = t.artist, albumId = t.album.id, albumName = t.album.name, promotion = t.album.promotion, icon = t.album.icon,
                            isHot = t.album.isHot, isPlus = t.album.isPlus, isHiRes = t.album.isHiRes
                        }))
                    }
                };
            });
            On<CollectedSongMenusRequest>("GetCollectedSongMenu", r =>
            {
                var lists = Must(r.header).MusicLists.Select(MusicList).ToList();
                return new CollectedSongMenu
                {
                    result = Ok,
                    content = new CollectedSongMenuContent
                    {
                        totalCount = lists.Count,
                        list = Oc(Page(lists, r.content.pageNo, r.content.pageSize).Select(l => new CollectedSongMenuItem
                        {
                            musiclistId = l.id, name = l.title, icon = l.icon, description = l.description, count = l.tracks.Count
                        }))
                    }
                };
            });

            On<CommonRequest>("GetUserPlayList", r => new UserPlayList
            {
                result = Ok,
                content = new UserPlayListContent
                {
                    list = Oc(Must(r.header).Playlists.Select(p => new UserPlayListItem
                    {
                        playlistId = p.Id, name = p.Name, count = p.Tracks.Count, iconUrl = p.Tracks.Count > 0 ? _tracks[p.Tracks[0]].album.icon : ""
                    }))
                }
            });
            On<UserPlaylistDetailRequest>("GetUserPlaylistDetail", r =>
            {
                var a = Must(r.header);
                return new UserPlaylistDetail
                {
                    result = Ok,
                    content = new UserPlaylistDetailContent
                    {
                        list = Oc(Playlist(a, r.content.playlistId).Tracks.Select(id => _tracks[id]).Select(t => new UserPlaylistDetailItem
                        {
                            musicId = t.id, name = t.name, artist = t.artist, albumId = t.album.id, albumName = t.album.name, icon = t.album.icon, isfollow = Follows(a, t),
                            isHiRes = t.album.isHiRes, isPlus = t.album.isPlus, isHot = t.album.isHot, promotion = t.album.promotion,
                            canDownloadPlay = a.Orders.Any(o => o.AlbumId == t.album.id), canStreamingPlay = CanStream(a, t.album)
                        }))
                    }
                };
            });
            // playlistId 0 makes a new list; otherwise a name renames it. Listed tracks ("12,40,")
            // are added once each.
            On<SaveUserPlaylistRequest>("SaveUserPlaylist", r =>
            {
                var a = Must(r.header);
                var ids = (r.content.musicIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => Track(id.Trim()).id).ToList();
                Playlist list;
                if (r.content.playlistId == 0)
                {
                    if (string.IsNullOrWhiteSpace(r.content.name))
                    {
                        throw new Refused("歌单名称不能为空");
                    }
                    a.Playlists.Insert(0, list = new Playlist { Id = ++_lastId });
                }
                else
                {
                    list = Playlist(a, r.content.playlistId);
                }
                if (!string.IsNullOrWhiteSpace(r.content.name))
                {
                    if (a.Playlists.Any(p => p != list && p.Name == r.content.name.Trim()))
                    {
                        throw new Refused("歌单名称已存在");
                    }
                    list.Name = r.content.name.Trim();
                }
                list.Tracks.AddRange(ids.Distinct().Where(id => !list.Tracks.Contains(id)));
                return Done(list.Id.ToString());
            });
            On<DeleteUserPlaylistRequest>("DeleteUserPlaylist", r =>
            {
                var a = Must(r.header);
                var lists = r.content.playlistIdList.Select(id => Playlist(a, id)).ToList();
                a.Playlists.RemoveAll(lists.Contains);
                return Done("");
            });
            On<DeleteUserTrackRequest>("DeleteUserTrack", r =>
            {
                if (!Playlist(Must(r.header), r.content.playlistId).Tracks.Remove(r.content.musicId))
                {
                    throw new Refused("歌单中没有该曲目");
                }
                return Done("");
            });

            On<CommonRequest>("GetBasicInfo", r =>
            {
                var a = Must(r.header);
                return new BasicInfoResponse
                {
                    result = Ok,
                    content = new BasicInfoContent
                    {
                        grade = a.Grade, gradeName = GradeName(a.Grade), isOverdue = Flag(a.Grade > 0 && GradeOf(a) == 0), isRenewal = a.Renewal,
                        endDataString = a.Grade > 0 ? a.MemberEnd.ToString("yyyy-MM-dd") : ""
                    }
                };
            });
            On<CommonRequest>("Renewal", r =>
            {
                var a = Must(r.header);
                if (!a.Renewal)
                {
                    throw new Refused("您没有开通自动续费");
                }
                a.Renewal = false;
                return Done("");
            });

            On<CommonRequest>("GetInternalMessageList", r =>
            {
                var a = Must(r.header);
                return new InternalMessageList
                {
                    result = Ok,
                    content = new InternalMessageListContent
                    {
                        list = Oc(_data.messages.Where(m => !a.DeletedMessages.Contains(m.messageId)).Select(m => new MessageItem
                        {
                            messageId = m.messageId, title = m.title, content = m.content, time = m.time, contentType = m.contentType, contentId = m.contentId,
                            dialogStatus = m.dialogStatus, status = a.ReadMessages.Contains(m.messageId) ? 1 : 0
                        }))
                    }
                };
            });
            On<MessageReadRequest>("NotifyMessageRead", r => new MessageStatus { result = Ok, content = Message(Must(r.header), r.content.messageId, true).ToString() });
            On<MessageDeletedRequest>("NotifyMessageDeleted", r => new MessageStatus { result = Ok, content = Message(Must(r.header), r.content.messageId, false).ToString() });

            On<GetUserAvailableDiscountCouponsRequest>("GetUserAvailableDiscountCoupons", r => new UserAvailableDiscountCoupons
            {
                result = Ok,
                content = new UserAvailableDiscountCouponsContent { items = Oc(Must(r.header).Discounts.Where(c => r.content.grade == 0 || c.grade == r.content.grade)) }
            });
            On<CommonRequest>("GetUserAvailableExperienceCoupons", r => new UserAvailableExperienceCoupons
            {
                result = Ok,
                content = new UserAvailableExperienceCouponsContent { items = Oc(Must(r.header).Experiences) }
            });
            On<ExchangeCouponRequest>("ExchangeCoupon", r =>
            {
                var a = Who(r.header);
                string code = (r.content.couponCode ?? "").Trim();
                object coupon = null;
                string error = a == null ? "请先登录" : !_couponCodes.TryGetValue(code, out coupon) ? "兑换码无效" : null;
                int couponId = 0;
                if (error == null)
                {
                    _couponCodes.Remove(code);
                    couponId = ++_lastId;
                    string today = DateTime.Now.ToString("yyyy-MM-dd"), end = DateTime.Now.AddMonths(3).ToString("yyyy-MM-dd");
                    if (coupon is UserAvailableExperienceCouponsItem e)
                    {
                        a.Experiences.Add(new UserAvailableExperienceCouponsItem
                        {
                            couponId = couponId, title = e.title, description = e.description, experienceDays = e.experienceDays, createdDate = today, useEndDate = end
                        });
                    }
                    else if (coupon is UserAvailableDiscountCouponsItem d)
                    {
                        a.Discounts.Add(new UserAvailableDiscountCouponsItem
                        {
                            couponId = couponId, title = d.title, description = d.description, discountRate = d.discountRate, discountRateText = d.discountRateText,
                            grade = d.grade, gradeName = d.gradeName, createdDate = today, useEndDate = end
                        });
                    }
                }
                return new ExchangeCouponResponse
                {
                    result = error == null ? Ok : new ResponseResult { code = "0", msg = error },
                    content = new ExchangeCouponResponseContent { isSuccessful = error == null, couponId = couponId, error = error ?? "" }
                };
            });
            On<ActivateExperienceCouponRequest>("ActivateExperienceCoupon", r =>
            {
                var a = Who(r.header);
                var coupon = a?.Experiences.FirstOrDefault(c => c.couponId == r.content.couponId);
                string error = a == null ? "请先登录" : coupon == null ? "体验券不存在" : null;
                if (error == null)
                {
                    int grade = GradeOf(a);
                    a.Experiences.Remove(coupon);
                    a.MemberEnd = (grade > 0 ? a.MemberEnd : DateTime.Now).AddDays(coupon.experienceDays);
                    a.Grade = Math.Max(grade, 100);
                }
                return new ActivateExperienceCouponResponse
                {
                    result = error == null ? Ok : new ResponseResult { code = "0", msg = error },
                    content = new ExchangeCouponResponseContent { isSuccessful = error == null, couponId = r.content.couponId, error = error ?? "" }
                };
            });

            On<PutClickRecordRequest>("PutClickRecord", r => Keep("PutClickRecord", r.header, r.content.bannerId, r.content.position + " " + r.content.no + " " + r.content.name));
            On<PutPageViewRecordRequest>("PutPageViewRecord", r => Keep("PutPageViewRecord", r.header, 0, r.content.name));
            On<PutMusicDataRequest>("PutMusicRecord", r => Keep("PutMusicRecord", r.header, Track(r.content.musicId).id,
                r.content.sampleRate + "/" + r.content.sampleBit + " " + r.content.startTime + " " + r.content.duration + "s"));
            On<FeedBackRequest>("FeedBack", r =>
            {
                if (string.IsNullOrWhiteSpace(r.description))
                {
                    throw new Refused("请填写反馈内容");
                }
                return Keep("FeedBack", new PutRecordDataHeader { sonySelectId = r.sonySelectId }, 0, r.description + " / " + r.contact + " / " + r.appVersion);
            });
        }

        private object LogIn(LogInRequest r)
        {
            var user = _accounts.Values.FirstOrDefault(a => a.User.phoneNo == r.phoneNo && a.User.password == r.password);
            if (user == null)
            {
                return new LogInReply { result = new ResponseResult { code = "0", msg = "手机号或密码错误" }, content = new LogInContent() };
            }
            var u = user.User;
            return new LogInReply
            {
                result = Ok,
                content = new LogInContent
                {
                    user = new LogInUser
                    {
                        sonySelectId = u.sonySelectId, userName = u.userName, userIcon = u.userIcon, id = u.id, phoneNo = u.phoneNo, email = u.email, emailverified = u.emailverified,
                        gradeName = GradeName(GradeOf(user)), endData = GradeOf(user) > 0 ? user.MemberEnd.ToString("yyyy-MM-dd") : "", isRenewal = user.Renewal
                    }
                }
            };
        }

        private object Save(string key, Header header, string title, string text)
        {
            var a = Must(header);
            if (string.IsNullOrWhiteSpace(text))
            {
                throw new Refused("评论内容不能为空");
            }
            var comment = new Comment { Id = ++_lastId, Title = title ?? "", Text = text.Trim(), By = a, Time = DateTime.Now };
            Comments(key).Add(comment);
            return new SaveAlbumComment { result = Ok, content = new SaveAlbumCommentContent { commentId = comment.Id } };
        }

        private object ThumbUp(string kind, CommentThumbUpRequest r)
        {
            var a = Must(r.header);
            var comment = _comments.Where(c => c.Key.StartsWith(kind)).SelectMany(c => c.Value).FirstOrDefault(c => c.Id == r.content.commentId)
                          ?? throw new Refused("评论不存在");
            if (r.content.isThumbUp)
            {
                comment.ThumbsUp.Add(a.User.id);
            }
            else
            {
                comment.ThumbsUp.Remove(a.User.id);
            }
            return new CommentThumbUp { result = Ok };
        }

        private List<Comment> Comments(string key)
        {
            if (!_comments.TryGetValue(key, out var list))
            {
                _comments[key] = list = new List<Comment>();
            }
            return list;
        }

        /// <summary>
        /// A follow puts the id first in the collected list; an unfollow takes it out.
        /// </summary>
        private static object Follow(List<int> followed, int id, bool on)
        {
            followed.Remove(id);
            if (on)
            {
                followed.Insert(0, id);
            }
            return Done(on ? "1" : "0");
        }

        private static object Unfollow(List<int> followed, int[] ids)
        {
            followed.RemoveAll(ids.Contains);
            return Done(ids.Length.ToString());
        }

        private static Playlist Playlist(Account a, int id) => a.Playlists.FirstOrDefault(p => p.Id == id) ?? throw new Refused("歌单不存在");

        /// <summary>
        /// Marks the message read, or deletes it; returns its id.
        /// </summary>
        private int Message(Account a, int id, bool read)
        {
            if (_data.messages.All(m => m.messageId != id) || a.DeletedMessages.Contains(id))
            {
                throw new Refused("消息不存在");
            }
            (read ? a.ReadMessages : a.DeletedMessages).Add(id);
            return id;
        }

        private object Keep(string kind, PutRecordDataHeader header, int id, string what)
        {
            var record = new Record { Kind = kind, SonySelectId = header?.sonySelectId, Id = id, What = what, Time = DateTime.Now };
            _records.Add(record);
            Console.WriteLine(record.Time.ToString("HH:mm:ss") + " " + kind + " " + record.SonySelectId + " " + id + " " + what);
            return Done("");
        }

        private static CommonResponse Done(string content) => new CommonResponse { result = Ok, content = new CommentResponseContent { content = content } };

        private Account Who(Header header) => header?.sonySelectId != null && _accounts.TryGetValue(header.sonySelectId, out var a) ? a : null;

        private Account Must(Header header) => Who(header) ?? throw new Refused("请先登录");

        /// <summary>
        /// The grade in force: 0 when never a member or the membership has ended.
        /// </summary>
        private static int GradeOf(Account a) => a != null && a.MemberEnd > DateTime.Now ? a.Grade : 0;

        private static bool CanStream(Account a, DataAlbum al) => GradeOf(a) >= al.grade;

        private static string GradeName(int grade) => grade == 200 ? "音乐PLUS会员" : grade == 100 ? "音乐会员" : "";
    }
}
