// Replacement of the vendor's API server: the catalogue reads (home, albums, lists, categories,
// charts, search, versions, free trial), computed from the seed data, the request and what the
// other requests have recorded (follows, comments, plays, searches).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using HttpService.Models.Request;
using HttpService.Models.Response;

namespace ApiServer
{
    public partial class Server
    {
        private Data _data;
        private Dictionary<int, DataAlbum> _albums;
        private Dictionary<int, DataTrack> _tracks;
        private Dictionary<string, Account> _accounts;
        /// <summary>
        /// Album sub-category id to its top category id, and to its name.
        /// </summary>
        private Dictionary<int, int> _topCategory;
        private Dictionary<int, string> _categoryName;
        private int _lastId = 1000;

        private void Load(string dataFile)
        {
            using (var stream = File.OpenRead(dataFile))
            {
                _data = (Data)new DataContractJsonSerializer(typeof(Data)).ReadObject(stream);
            }
            _albums = _data.albums.ToDictionary(a => a.id);
            _tracks = new Dictionary<int, DataTrack>();
            foreach (var album in _data.albums)
            {
                foreach (var track in album.cds.SelectMany(cd => cd.tracks))
                {
                    track.album = album;
                    _tracks.Add(track.id, track);
                }
            }
            _accounts = _data.users.ToDictionary(u => u.sonySelectId, u => new Account { User = u });
            var subs = (from c in _data.albumCategories from g in c.sublist from i in g.items select new { i.categoryId, i.name, top = c.categoryId }).ToList();
            _topCategory = subs.ToDictionary(s => s.categoryId, s => s.top);
            _categoryName = subs.ToDictionary(s => s.categoryId, s => s.name);
        }

        private void Register()
        {
            RegisterCatalogue();
            RegisterUserJobs();
            RegisterStreams();
        }

        private void RegisterCatalogue()
        {
            On<CommonRequest>("GetHome", r =>
            {
                var a = Who(r?.header);
                var latest = Sort(_data.albums, "DS").ToList();
                var home = new HomeContent
                {
                    layout = _data.home.layout,
                    topBanners = new TopBanners { items = Oc(_data.home.topBanners.Select(Link)) },
                    recommendedMusiclist = new RecommendedMusiclist
                    {
                        items = Oc(_data.musiclists.Where(l => l.recommended).Select(l => new RecommendedItemsItem
                        {
                            musiclistId = l.id, icon = l.icon, title = l.title, isHot = l.isHot,
                            isHiRes = l.tracks.Any(t => _tracks[t].album.isHiRes), isPlus = l.tracks.Any(t => _tracks[t].album.isPlus)
                        }))
                    },
                    latestReleaseAlbum = new LatestReleaseAlbum { releaseTime = latest[0].releaseTime, items = Oc(latest.Take(6).Select(Tile<LatestItemsItem>)) },
                    recommendedAlbum = new RecommendedAlbum { items = Oc(_data.albums.Where(x => x.recommended).Select(Tile<LatestItemsItem>)) },
                    recommendedMusic = new RecommendedMusic { items = Oc(_tracks.Values.Where(t => t.recommended).Select(t => Song(t, a))) },
                    hotDayMusic = Hot(1, a),
                    hotWeekMusic = Hot(7, a),
                    hotMonthMusic = Hot(30, a)
                };
                foreach (var section in _data.home.sections)
                {
                    var slot = typeof(HomeContent).GetProperty(section.key);
                    var value = Activator.CreateInstance(slot.PropertyType);
                    slot.PropertyType.GetProperty("items").SetValue(value, Oc(section.items.Select(Link)));
                    slot.PropertyType.GetProperty("title")?.SetValue(value, section.title);
                    slot.SetValue(home, value);
                }
                return new Home { result = Ok, content = home };
            });
            On<AlbumRequest>("GetAlbumRecommended", r => new AlbumRecommended
            {
                result = Ok,
                content = new AlbumRecommendedContent { items = Oc(Page(Sort(Albums(r.content.categoryId, 0, r.content.grade).Where(x => x.recommended), r.content.orderby), r.content.pageNo, r.content.pageSize).Select(Tile<AlbumRecommendedItemsItem>)) }
            });
            On<AlbumRequest>("GetAlbumNewRelease", r => new AlbumNewReleased
            {
                result = Ok,
                content = new AlbumRecommendedContent { items = Oc(Page(Sort(Albums(r.content.categoryId, 0, r.content.grade), "DS"), r.content.pageNo, r.content.pageSize).Select(Tile<AlbumRecommendedItemsItem>)) }
            });
            On<AlbumDetailRequest>("GetAlbumDetail", r =>
            {
                var a = Who(r.header);
                var al = Album(int.TryParse(r.content.albumId, out int id) ? id : 0);
                bool bought = a != null && a.Orders.Any(o => o.AlbumId == al.id);
                var models = Oc(al.rates.Select(rate => new AlbumDetailPlayModels { albumId = al.id, combboxItem = al.format + "|" + rate }));
                if (!bought)
                {
                    models.Add(new AlbumDetailPlayModels { albumId = al.id, combboxItem = "购买下载" });
                }
                return new AlbumDetail
                {
                    result = Ok,
                    content = new AlbumDetailContent
                    {
                        albumId = al.id,
                        albumName = al.name, singer = al.artist, icon = al.icon, description = al.description, releaseTime = al.releaseTime,
                        bitrate = bought ? al.rates[0].ToString() : "",
                        isFollow = a != null && a.Albums.Contains(al.id) ? 1 : 0,
                        hasComment = Comments("album" + al.id).Count,
                        listCa = Categories(al),
                        models = models,
                        cdList = Oc(al.cds.Select(cd => new CdListItem
                        {
                            type = cd.type,
                            workName = cd.workName,
                            musiclist = Oc(cd.tracks.Select(t => new MusiclistItem { musicId = t.id, musicName = t.name, artist = t.artist, isfollow = Follows(a, t) }))
                        }))
                    }
                };
            });
            On<CommonRequest>("GetCategories", r => new SongCategories { result = Ok, content = new CategoriesContent { items = Oc(_data.songCategories) } });
            On<GetMusicByCategoryRequest>("GetByCategory", r => new GetMusicByCategory
            {
                result = Ok,
                content = new GetMusicByCategoryContent
                {
                    items = Oc(Page(_data.musiclists.Where(l => r.content.categoryId == 0 || l.categoryId == r.content.categoryId
                                                              || _data.songCategories.Any(c => c.categoryId == r.content.categoryId && c.sub.Any(s => s.categoryId == l.categoryId))),
                                    r.content.pageNo, r.content.pageSize).Select(ListTile))
                }
            });
            On<RecommendedMusicListRequest>("GetRecommendedMusicList", r => new RecommendedMusicList
            {
                result = Ok,
                content = new RecommendedMusicListContent { items = Oc(_data.musiclists.Where(l => l.recommended).Select(ListTile)) }
            });
            On<HotMusicRequest>("GetHotMusic", r =>
            {
                var a = Who(r.header);
                var chart = Chart(r.content.categoryId, Days(r.content.type), r.content.grade).ToList();
                return new HotMusic
                {
                    result = Ok,
                    content = new HotMusicContent
                    {
                        items = Oc(Page(chart, r.content.pageNo, r.content.pageSize).Select(t => new HotMusiclistItem
                        {
                            no = chart.IndexOf(t) + 1, musicId = t.id, name = t.name, artist = t.artist, icon = t.album.icon, albumId = t.album.id, albumName = t.album.name,
                            promotion = t.album.promotion, isHot = t.album.isHot, isPlus = t.album.isPlus, isHiRes = t.album.isHiRes, isfollow = Follows(a, t)
                        })),
                        hasComment = Comments("ranking" + r.content.categoryId + r.content.type).Count,
                        totalRow = chart.Count,
                        totalPage = Pages(chart.Count, r.content.pageSize)
                    }
                };
            });
            On<CommonRequest>("GetAlbumCategory", r => new GetAlbumCategory
            {
                result = Ok,
                content = new AlbumCategoryContent { list = Oc(_data.albumCategories.Select(c => new AlbumCategoryListItem { categoryId = c.categoryId, name = c.categoryName, icon = "" })) }
            });
            On<SingleDetailRequest>("GetSingleDetail", r => new SingleDetail { result = Ok, content = Detail(Track(r.content.musicId), Who(r.header), false) });
            On<SingleDetailRequest>("FreeTrailDetail", r => new SingleDetail { result = Ok, content = Detail(Trial(Track(r.content.musicId), r.header), Who(r.header), true) });
            On<CommonRequest>("GetAllCategory", r => new GetAllCategory { result = Ok, content = new GetAllCategoryContent { list = Oc(_data.albumCategories) } });
            On<GetSnapsHootRequest>("GetSnapsHoot", r =>
            {
                int days = Days(r.content.type);
                return new GetSnapsHoot
                {
                    result = Ok,
                    content = new GetSnapsHootContent
                    {
                        items = Oc(_data.charts.Select(c => new GetSnapsHootItem
                        {
                            categoryId = c.categoryId, categoryName = c.categoryName, categoryIcon = c.categoryIcon,
                            items = Oc(Chart(c.categoryId, days, 0).Take(3).Select((t, i) => new GetSnapsHootItemsItem
                            {
                                no = i + 1, musicId = t.id, name = t.name, artist = t.artist, albumId = t.album.id, albumName = t.album.name, icon = t.album.icon, promotion = t.album.promotion
                            }))
                        }))
                    }
                };
            });
            On<AlbumCommentRequest>("GetAlbumComment", r => CommentPage("album" + Album(r.content.albumId).id, r.header, r.content.pageNo, r.content.pageSize));
            On<GetMusicListCommentRequest>("GetMusicListComment", r => CommentPage("musiclist" + MusicList(r.content.musiclistId).id, r.header, r.content.pageNo, r.content.pageSize));
            On<RankingCommentRequest>("GetRankingComment", r => CommentPage(RankingKey(r.content.categoryId, r.content.type), r.header, r.content.pageNo, r.content.pageSize));
            On<GetMusicListDetailRequest>("GetMusicListDetail", r =>
            {
                var a = Who(r.header);
                var list = MusicList(r.content.musiclistId);
                return new GetMusicListDetail
                {
                    result = Ok,
                    content = new GetMusicListDetailContent
                    {
                        ret = new GetMusicListDetailRet
                        {
                            musiclistId = list.id, title = list.title, description = list.description, icon = list.icon,
                            isFollow = a != null && a.MusicLists.Contains(list.id),
                            hasComment = Comments("musiclist" + list.id).Count,
                            musicList = Oc(list.tracks.Select(id => _tracks[id]).Where(t => InGrade(t.album, r.content.grade)).Select(t => new GetMusicListDetailMusicListItem
                            {
                                musicId = t.id, name = t.name, artist = t.artist, icon = t.album.icon, albumId = t.album.id, albumName = t.album.name, promotion = t.album.promotion,
                                isHot = t.album.isHot, isPlus = t.album.isPlus, isHiRes = t.album.isHiRes, isfollow = Follows(a, t),
                                ratelist = Oc(t.album.rates.Select((rate, i) => new RatelistItem { id = t.id * 10 + i, bitrate = rate.ToString(), type = "streaming", permission = CanStream(a, t.album) ? "1" : "0" }))
                            }))
                        }
                    }
                };
            });
            _api["GetHotKeywords"] = body => new GetHotKeywords
            {
                result = Ok,
                content = new GetHotKeywordsContent
                {
                    hotKeywords = Oc(_data.hotKeywords.OrderByDescending(k => k.searchCount).Take(10).Select((k, i) => new HotKeywordsItem
                    {
                        id = k.id, keyword = k.keyword, searchCount = k.searchCount, createTime = k.createTime, sort = i + 1
                    }))
                }
            };
            On<SearchAllRequest>("SearchEs", r => new SearchAll { result = Ok, content = Search(r.content, Who(r.header)) });
            On<GetAlbumByCategoryRequest>("GetAlbumByCategory", r =>
            {
                var c = r.content;
                var albums = Albums(c.pId, c.subId, c.grade).Where(al => (c.brandId == 0 || al.brandId == c.brandId)
                                                                       && (string.IsNullOrEmpty(c.format) || al.format == c.format)
                                                                       && (string.IsNullOrEmpty(c.bitrate) || al.rates.Any(rate => rate.ToString() == c.bitrate)));
                return new GetAlbumByCategory
                {
                    result = Ok,
                    content = new GetAlbumByCategoryContent
                    {
                        list = Oc(Page(Sort(albums, c.orderby), c.pageNo, c.pageSize).Select(al => new GetAlbumByCategoryContentListItem
                        {
                            id = al.id, name = al.name, smallIcon = al.icon, largeIcon = al.icon, description = al.description, musicNum = al.cds.Sum(cd => cd.tracks.Count),
                            format = al.format, bitrate = al.rates.Last().ToString(), aritst = al.artist, singer = al.artist, composer = al.composer, player = al.player,
                            conductor = al.conductor, brand = Brand(al), promotion = al.promotion, releaseTime = al.releaseTime, price = al.price,
                            isHiRes = Flag(al.isHiRes), isPlus = Flag(al.isPlus), isHot = Flag(al.isHot), commentCount = Comments("album" + al.id).Count
                        }))
                    }
                };
            });
            _api["GetAlbumBrand"] = body => new GetAlbumBrand { result = Ok, content = new GetAlbumBrandContent { brand = Oc(new[] { All }.Concat(_data.brands)) } };
            On<SearchConditionRequest>("SearchCondition", r =>
            {
                ObservableCollection<SearchConditionItem> Options(IEnumerable<SearchConditionItem> items) => Oc(Page(new[] { All }.Concat(items), r.content.pageNo, r.content.pageSize));
                return new SearchCondition
                {
                    result = new SearchConditionResult { code = "1", msg = "" },
                    content = new SearchConditionContent
                    {
                        category = Options(_data.albumCategories.Select(c => new SearchConditionItem { id = c.categoryId.ToString(), name = c.categoryName })),
                        brand = Options(_data.brands),
                        grade = Options(new[] { 100, 200 }.Select(g => new SearchConditionItem { id = g.ToString(), name = g == 100 ? "会员" : "PLUS会员" })),
                        format = Options(_data.albums.Select(al => al.format).Distinct().Select(f => new SearchConditionItem { id = f, name = f })),
                        bitRate = Options(_data.albums.SelectMany(al => al.rates).Select(rate => rate.ToString()).Distinct().Select(b => new SearchConditionItem { id = b, name = b }))
                    }
                };
            });
            On<HiresVersionRequest>("GetVersion", r =>
            {
                var v = _data.versions.Where(x => x.prodName == r.content.prodName).OrderByDescending(x => x.versionCode).FirstOrDefault()
                        ?? throw new Refused("没有该产品的版本");
                return new HiresVersion
                {
                    result = new VersionResult { code = "1", msg = "" },
                    content = new VersionContent
                    {
                        version = new VersionInfo
                        {
                            id = v.id, versionCode = v.versionCode, versionName = v.versionName, platForm = v.platForm, prodName = v.prodName, releaseNote = v.releaseNote,
                            force = v.force, deleted = v.deleted, releaseTime = v.releaseTime, downloadUrl = _site + "/page/Download"
                        }
                    }
                };
            });
            On<SearchSuggestRequest>("SearchSuggest", r =>
            {
                string k = (r.content.keyword ?? "").Trim();
                var names = _data.albums.SelectMany(al => new[] { al.name, al.artist }).Concat(_tracks.Values.Select(t => t.name)).Concat(_data.musiclists.Select(l => l.title))
                    .Where(n => k != "" && n.IndexOf(k, StringComparison.OrdinalIgnoreCase) >= 0).Distinct()
                    .OrderBy(n => n.StartsWith(k, StringComparison.OrdinalIgnoreCase) ? 0 : 1);
                return new SearchSuggest { result = new SearchSuggestResult { code = "1", msg = "" }, content = new SearchSuggestContent { suggest = Oc(names.Take(r.content.size)) } };
            });
            // The trial list is asked for with an empty body, so it does not depend on the user.
            _api["FreeTrail"] = body => new FreeTrail
            {
                result = new FreeTrailResult { code = "1", msg = "" },
                content = new FreeTrailContent
                {
                    items = Oc(_tracks.Values.Where(t => t.trial != null).Select(t => new FreeTrailItemsItem
                    {
                        musicId = t.id, name = t.name, artist = t.artist, albumId = t.album.id, albumName = t.album.name, smallIcon = t.album.icon, largeIcon = t.album.icon,
                        rights = t.trial.Value, duration = TimeSpan.FromSeconds(t.duration).ToString(@"mm\:ss")
                    }))
                }
            };
        }

        private SearchAllContent Search(SearchAllRequestContent c, Account a)
        {
            string k = (c.keyword ?? "").Trim();
            if (k != "")
            {
                var counted = _data.hotKeywords.FirstOrDefault(x => string.Equals(x.keyword, k, StringComparison.OrdinalIgnoreCase));
                if (counted == null)
                {
                    _data.hotKeywords.Add(counted = new HotKeywordsItem { id = _data.hotKeywords.Max(x => x.id) + 1, keyword = k, createTime = DateTime.Now.ToString("yyyy-MM-dd") });
                }
                counted.searchCount++;
            }
            bool Hit(params string[] fields) => fields.Any(f => f != null && f.IndexOf(k, StringComparison.OrdinalIgnoreCase) >= 0);
            bool Kept(DataAlbum al) => InGrade(al, c.grade) && (c.brandId == 0 || al.brandId == c.brandId)
                                       && (string.IsNullOrEmpty(c.format) || al.format == c.format)
                                       && (string.IsNullOrEmpty(c.bitRate) || al.rates.Any(rate => rate.ToString() == c.bitRate));
            bool artistQuery = c.type == "artistQuery";
            var albumHits = _data.albums.Where(al => (artistQuery ? al.artist == k : Hit(al.name, al.artist, al.composer, al.player, al.conductor)) && Kept(al)).ToList();
            var tracks = _tracks.Values.Where(t => (artistQuery ? t.artist == k : Hit(t.name, t.artist, t.album.name)) && Kept(t.album)).ToList();
            return new SearchAllContent
            {
                album = Paged<SearchAllAlbum, SearchAllAlbumContentItem>(albumHits.Select(al => new SearchAllAlbumContentItem
                {
                    indexId = al.id, name = al.name, artist = al.artist, composer = al.composer, player = al.player, conductor = al.conductor, smallIcon = al.icon, largeIcon = al.icon,
                    description = al.description, grades = Grades(al), grade = al.grade, format = al.format, formats = al.format, bitRate = al.rates.Last().ToString(), brandId = al.brandId,
                    brand = Brand(al), price = (int)decimal.Parse(al.price, System.Globalization.CultureInfo.InvariantCulture), promotion = al.promotion, releaseTime = al.releaseTime,
                    categoryname = string.Join(",", al.categoryIds.Select(id => _categoryName[id])), isHiRes = Flag(al.isHiRes), isPlus = Flag(al.isPlus), isHot = Flag(al.isHot)
                }), c.pageNo, c.pageSize),
                track = Paged<SearchAllTrack, SearchAllTrackContentItem>(tracks.Select(t => new SearchAllTrackContentItem
                {
                    indexId = t.id, albumId = t.album.id, name = t.name, artist = t.artist, duration = t.duration.ToString(), smallIcon = t.album.icon, icon = t.album.icon,
                    format = t.album.format, bitRate = t.album.rates.Last().ToString(), grade = t.album.grade, grades = Grades(t.album), promotion = t.album.promotion,
                    isfollow = Follows(a, t), isHiRes = Flag(t.album.isHiRes), isPlus = Flag(t.album.isPlus), isHot = Flag(t.album.isHot)
                }), c.pageNo, c.pageSize),
                artist = Paged<SearchAllArtist, SearchAllArtistContentItem>(albumHits.Select(al => al.artist).Concat(tracks.Select(t => t.artist)).Where(n => artistQuery || Hit(n)).Distinct()
                    .Select((n, i) => new SearchAllArtistContentItem { indexId = i + 1, name = n, iconUrl = "" }), c.pageNo, c.pageSize),
                songlist = Paged<SearchAllSonglist, SearchAllSonglistContentItem>(_data.musiclists.Where(l => !artistQuery && Hit(l.title, l.description))
                    .Select(l => new SearchAllSonglistContentItem { indexId = l.id, title = l.title, icon = l.icon, num = l.tracks.Count, isHot = Flag(l.isHot) }), c.pageNo, c.pageSize)
            };
        }

        /// <summary>
        /// A track's detail; its play models are the album's qualities, with permission "1" where
        /// the user may stream them (the trial detail: the trial stream).
        /// </summary>
        private SingleDetailContent Detail(DataTrack t, Account a, bool trial)
        {
            var al = t.album;
            return new SingleDetailContent
            {
                musicId = t.id, musicName = t.name, albumId = al.id, albumName = al.name, singer = t.artist, composer = al.composer, conductor = al.conductor, player = al.player,
                icon = al.icon, description = al.description, bitrate = al.rates.Last().ToString(), releaseTime = al.releaseTime, duration = t.duration,
                size = WavLength(t, al.rates[0]) / 1048576.0, isFollow = a != null && a.Tracks.Contains(t.id) ? 1 : 0, grand = al.grade.ToString(),
                listCa = Categories(al), listFormat = Oc(new[] { al.format }), listRate = Oc(al.rates.Select(rate => rate.ToString())),
                startTime = DateTime.UtcNow,
                playModels = Oc(al.rates.Select((rate, i) => new SingleDetailPlayModelsItem
                {
                    indexId = t.id * 10 + i, type = "streaming", format = al.format, bitrate = rate.ToString(), albumId = al.id, musicId = t.id,
                    permission = trial || CanStream(a, al) ? "1" : "0", selected = i == 0 ? "true" : "false",
                    size = (WavLength(t, rate) / 1048576.0).ToString("0.00")
                }))
            };
        }

        private AlbumComment CommentPage(string key, HttpService.Models.Header header, int pageNo, int pageSize)
        {
            var a = Who(header);
            var all = Comments(key).AsEnumerable().Reverse().ToList();
            return new AlbumComment
            {
                result = Ok,
                content = new AlbumCommentContent
                {
                    item = Oc(Page(all, pageNo, pageSize).Select(c => new AlbumCommentContentItemItem
                    {
                        commentId = c.Id, title = c.Title, content = c.Text, nickName = c.By.User.userName, icon = c.By.User.userIcon, grade = GradeOf(c.By),
                        createTime = c.Time.ToString("yyyy-MM-dd HH:mm:ss"), thumbUpCount = c.ThumbsUp.Count, isThumbUp = a != null && c.ThumbsUp.Contains(a.User.id) ? "true" : "false"
                    })),
                    totalRow = all.Count,
                    totalPage = Pages(all.Count, pageSize)
                }
            };
        }

        private HotMusicSingle Hot(int days, Account a) => new HotMusicSingle
        {
            items = Oc(_data.charts.Select(c => new HotMusicSingleItemsItem { categoryName = c.categoryName, musiclist = Oc(Chart(c.categoryId, days, 0).Take(10).Select(t => Song(t, a))) }))
        };

        /// <summary>
        /// The tracks of a chart (top category, 0 = all), most played in the last days first: the
        /// seed plays plus the plays recorded since the start.
        /// </summary>
        private IEnumerable<DataTrack> Chart(int categoryId, int days, int grade)
        {
            var since = DateTime.Now.AddDays(-days);
            return _tracks.Values.Where(t => InCategory(t.album, categoryId, 0) && InGrade(t.album, grade))
                .OrderByDescending(t => t.plays + _records.Count(p => p.Kind == "PutMusicRecord" && p.Id == t.id && p.Time > since));
        }

        private static int Days(string type)
        {
            switch (type)
            {
                case "day": return 1;
                case "week": return 7;
                case "month": return 30;
                default: throw new Refused("未知的榜单类型");
            }
        }

        private string RankingKey(int categoryId, string type)
        {
            Days(type);
            if (_data.charts.All(c => c.categoryId != categoryId))
            {
                throw new Refused("榜单不存在");
            }
            return "ranking" + categoryId + type;
        }

        private IEnumerable<DataAlbum> Albums(int topCategory, int subCategory, int grade) =>
            _data.albums.Where(al => InCategory(al, topCategory, subCategory) && InGrade(al, grade));

        private bool InCategory(DataAlbum al, int top, int sub) =>
            (top == 0 || al.categoryIds.Any(id => _topCategory[id] == top)) && (sub == 0 || al.categoryIds.Contains(sub));

        private static bool InGrade(DataAlbum al, int grade) => grade == 0 || al.grade == grade;

        /// <summary>
        /// "DS": newest release first; "HS": most played first; anything else keeps the data order.
        /// </summary>
        private IEnumerable<DataAlbum> Sort(IEnumerable<DataAlbum> albums, string orderby)
        {
            switch (orderby)
            {
                case "DS": return albums.OrderByDescending(al => al.releaseTime);
                case "HS": return albums.OrderByDescending(al => al.cds.SelectMany(cd => cd.tracks).Sum(t => t.plays + _records.Count(p => p.Kind == "PutMusicRecord" && p.Id == t.id)));
                default: return albums;
            }
        }

        private static List<T> Page<T>(IEnumerable<T> all, int pageNo, int pageSize) =>
            (pageSize > 0 ? all.Skip(pageNo * pageSize).Take(pageSize) : all).ToList();

        private static int Pages(int count, int pageSize) => pageSize > 0 ? (count + pageSize - 1) / pageSize : 1;

        /// <summary>
        /// One page of the search blocks and the bought list, with their paging fields.
        /// </summary>
        private static T Paged<T, TItem>(IEnumerable<TItem> all, int pageNo, int pageSize) where T : new()
        {
            var list = all.ToList();
            var page = Page(list, pageNo, pageSize);
            int pages = Pages(list.Count, pageSize);
            var block = new T();
            var content = typeof(T).GetProperty("content");
            content.SetValue(block, content.PropertyType == typeof(List<TItem>) ? (object)page : Oc(page));
            var values = new Dictionary<string, object>
            {
                { "number", pageNo }, { "size", pageSize }, { "totalElements", list.Count }, { "totalPages", pages }, { "numberOfElements", page.Count },
                { "first", Flag(pageNo == 0) }, { "last", Flag(pageNo >= pages - 1) }, { "firstPage", Flag(pageNo == 0) }, { "lastPage", Flag(pageNo >= pages - 1) }
            };
            foreach (var v in values)
            {
                typeof(T).GetProperty(v.Key).SetValue(block, v.Value);
            }
            return block;
        }

        private static ObservableCollection<T> Oc<T>(IEnumerable<T> items) => new ObservableCollection<T>(items);

        private static string Flag(bool value) => value ? "true" : "false";

        private static string Grades(DataAlbum al) => al.grade == 200 ? "200" : "100,200";

        private static SearchConditionItem All => new SearchConditionItem { id = "0", name = "全部" };

        private string Brand(DataAlbum al) => _data.brands.First(b => b.id == al.brandId.ToString()).name;

        private ObservableCollection<SingleDetailListCaItem> Categories(DataAlbum al) =>
            Oc(al.categoryIds.Select(id => new SingleDetailListCaItem { categoryId = id, categoryName = _categoryName[id], categoryType = "album" }));

        private ItemsItem Link(ItemsItem i) => new ItemsItem
        {
            name = i.name, icon = i.icon, type = i.type, contentId = i.contentId, content = (i.content ?? "").StartsWith("/") ? _site + i.content : i.content
        };

        private static T Tile<T>(DataAlbum al) where T : LatestItemsItem, new() => new T
        {
            albumId = al.id, icon = al.icon, title = al.name, artist = al.artist, isPlus = al.isPlus, isHiRes = al.isHiRes, isHot = al.isHot, promotion = al.promotion
        };

        private static RecommendedMusiclistItem ListTile(DataMusicList l) => new RecommendedMusiclistItem { musiclistId = l.id, name = l.title, icon = l.icon, count = l.tracks.Count, isHot = l.isHot };

        private static RecommendedMusicItemsItem Song(DataTrack t, Account a) => new RecommendedMusicItemsItem
        {
            musicId = t.id, icon = t.album.icon, title = t.name, subTitle = t.artist, albumId = t.album.id, isPlus = t.album.isPlus, isHiRes = t.album.isHiRes,
            isHot = t.album.isHot, promotion = t.album.promotion, isfollow = Follows(a, t)
        };

        private static string Follows(Account a, DataTrack t) => Flag(a != null && a.Tracks.Contains(t.id));

        private DataAlbum Album(int id) => _albums.TryGetValue(id, out var al) ? al : throw new Refused("专辑不存在");

        private DataTrack Track(string id) => int.TryParse(id, out int musicId) ? Track(musicId) : throw new Refused("曲目不存在");

        private DataTrack Track(int id) => _tracks.TryGetValue(id, out var t) ? t : throw new Refused("曲目不存在");

        private DataMusicList MusicList(int id) => _data.musiclists.FirstOrDefault(l => l.id == id) ?? throw new Refused("歌单不存在");
    }
}
