/*
 * Plays the queue's tracks and keeps the mini player's bindable state in step. PlayEvent reaches
 * PlayMusic, which stops the current track and starts a background loader thread. That thread
 * fetches the track's detail and segment list, reports the play, records it as recently played and
 * trims the cache. It then downloads and decrypts each segment and queues it on the player through
 * the dispatcher. `_playNumber` is the shared generation counter: each loader step and dispatcher
 * action compares the number it captured, so work left over from an earlier track is dropped. When
 * the loaded files run out, MediaFinished either waits for more segments or asks PlayNext, which
 * picks the next entry by PlayOrder and publishes PlayEvent again.
 */
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using Mpv.NET.Player;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure.CommonData;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Utilities.AesHelper;
using Utilities.JsonTools;
using Utilities.LogHelper;

namespace MiniPlayer.Model
{
    /// <summary>
    /// 播放器视图模型基类: the player itself. It plays the track that PlayEvent names, a queued
    /// local file through PlayLocalMusicEvent, an online track as segments downloaded into
    /// CachePath\&lt;musicId&gt;\ and decrypted into TempPath, and walks the queue in PlayOrder.
    /// </summary>
    public class PlayerViewModelBase : PopupWindowViewModelBase
    {
        private SingleDetailContent _nowPlayMusic;
        private Visibility _heartBtnVisibility = Visibility.Hidden;
        private Visibility _isLocal = Visibility.Collapsed;
        private Visibility _playVisibility = Visibility.Visible;
        private Visibility _pauseVisibility = Visibility.Hidden;
        private string _musicTime = "00:00";
        private double _musicTimeDouble;
        private string _playTime = "00:00";
        private double _playTimeDouble;
        private bool _isDsd;
        private PlayOrder _playOrder = PlayOrder.Order;
        private ICommand _playCommand;
        private ICommand _pauseCommand;
        private ICommand _nextCommand;
        private ICommand _previousCommand;
        private ICommand _playOrderCommand;
        /// <summary>
        /// One instance is kept for the whole player, so Random order draws from a single sequence.
        /// </summary>
        private readonly Random _random = new Random();

        /// <summary>
        /// The thread that fetches, downloads and decrypts the segments of the online track.
        /// </summary>
        private Thread _segmentThread;
        /// <summary>
        /// Counts the tracks started; a segment of an earlier track is not loaded.
        /// </summary>
        private volatile int _playNumber;
        /// <summary>
        /// Segments of the online track are still to come.
        /// </summary>
        private volatile bool _segmentsLoading;
        /// <summary>
        /// Playback caught up with the downloads; the next segment loaded resumes it.
        /// </summary>
        private bool _waitSegment;
        /// <summary>
        /// The queue ended in Order; play starts the track again.
        /// </summary>
        private bool _isFinished;

        /// <summary>
        /// 播放器
        /// </summary>
        protected MpvPlayer Player { get; }

        /// <summary>
        /// Counts the played time each second while the player plays.
        /// </summary>
        protected DispatcherTimer Timer { get; }

        /// <summary>
        /// Where AesHelper.DecryptSegment writes the decrypted segments.
        /// </summary>
        protected string TempPath { get; } = Path.GetTempPath() + "sntemp\\";

        /// <summary>
        /// 正在播放的音乐
        /// </summary>
        public SingleDetailContent NowPlayMusic
        {
            get => _nowPlayMusic;
            set => SetProperty(ref _nowPlayMusic, value);
        }

        /// <summary>
        /// Visible: the playing track is a favourite.
        /// </summary>
        public Visibility HeartBtnVisibility
        {
            get => _heartBtnVisibility;
            set => SetProperty(ref _heartBtnVisibility, value);
        }

        /// <summary>
        /// Visible: the playing track is a local file.
        /// </summary>
        public Visibility IsLocal
        {
            get => _isLocal;
            set => SetProperty(ref _isLocal, value);
        }

        /// <summary>
        /// Every write in this class sets PlayVisibility and PauseVisibility to opposite values, so
        /// only one of the two buttons shows at a time.
        /// </summary>
        public Visibility PlayVisibility
        {
            get => _playVisibility;
            set => SetProperty(ref _playVisibility, value);
        }

        public Visibility PauseVisibility
        {
            get => _pauseVisibility;
            set => SetProperty(ref _pauseVisibility, value);
        }

        /// <summary>
        /// 总时长
        /// </summary>
        public string MusicTime
        {
            get => _musicTime;
            set => SetProperty(ref _musicTime, value);
        }

        /// <summary>
        /// The whole track's length in seconds, set together with MusicTime from the segment list's
        /// time.
        /// </summary>
        public double MusicTimeDouble
        {
            get => _musicTimeDouble;
            set => SetProperty(ref _musicTimeDouble, value);
        }

        /// <summary>
        /// 已播放时长
        /// </summary>
        public string PlayTime
        {
            get => _playTime;
            set => SetProperty(ref _playTime, value);
        }

        /// <summary>
        /// Seconds played as a number; the timer adds one per tick and PlayTime is formatted from
        /// it.
        /// </summary>
        public double PlayTimeDouble
        {
            get => _playTimeDouble;
            set => SetProperty(ref _playTimeDouble, value);
        }

        public bool IsDsd
        {
            get => _isDsd;
            set => SetProperty(ref _isDsd, value);
        }

        /// <summary>
        /// 播放顺序
        /// </summary>
        public PlayOrder PlayOrder
        {
            get => _playOrder;
            set => SetProperty(ref _playOrder, value);
        }

        public ICommand PlayCommand => _playCommand ?? (_playCommand = new DelegateCommand(() =>
        {
            // With no track shown there is nothing to resume.
            if (NowPlayMusic == null)
            {
                return;
            }
            // After the queue ended in Order the player has no file left to resume, so the same id
            // goes through PlayEvent and the track is fetched and loaded again from the start.
            if (_isFinished)
            {
                EventAggregator.GetEvent<PlayEvent>().Publish(NowPlayId);
                return;
            }
            Player.Resume();
            Timer.IsEnabled = true;
            PlayVisibility = Visibility.Hidden;
            PauseVisibility = Visibility.Visible;
        }));

        public ICommand PauseCommand => _pauseCommand ?? (_pauseCommand = new DelegateCommand(() =>
        {
            Player.Pause();
            Timer.IsEnabled = false;
            PlayVisibility = Visibility.Visible;
            PauseVisibility = Visibility.Hidden;
        }));

        /// <summary>
        /// Passes ended as false, so in SingleLoop the buttons still move to another entry rather
        /// than repeating the current one.
        /// </summary>
        public ICommand NextCommand => _nextCommand ?? (_nextCommand = new DelegateCommand(() => PlayNext(1, false)));

        public ICommand PreviousCommand => _previousCommand ?? (_previousCommand = new DelegateCommand(() => PlayNext(-1, false)));

        /// <summary>
        /// Order, ListLoop, SingleLoop, Random, then Order again.
        /// </summary>
        public ICommand PlayOrderCommand => _playOrderCommand ?? (_playOrderCommand = new DelegateCommand(() =>
        {
            // The modulo wraps the last order back to the first.
            PlayOrder = (PlayOrder)(((int)PlayOrder + 1) % 4);
        }));

        /// <summary>
        /// 存在构造注入
        /// </summary>
        public PlayerViewModelBase(IEventAggregator eventAggregator, IRegionManager regionManager)
            : base(eventAggregator, regionManager)
        {
            // MediaFinished drives the queue: it is the only place that advances to the next track
            // without a user action.
            Player = new MpvPlayer();
            Player.MediaFinished += Player_MediaFinished;
            Timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            Timer.Tick += (sender, e) =>
            {
                // Play time is counted by timer ticks, not read from the player, and a paused
                // player adds nothing.
                if (Player.IsPlaying)
                {
                    PlayTimeDouble++;
                    PlayTime = TimeFormat(PlayTimeDouble);
                }
            };

            // PlayEvent is the single way into playback; PlayNext and PlayCommand publish it too,
            // so they share the same stop-and-load path.
            EventAggregator.GetEvent<PlayEvent>().Subscribe(PlayMusic);
            EventAggregator.GetEvent<PlayNextEvent>().Subscribe(() => PlayNext(1, false));
            EventAggregator.GetEvent<CloseEvent>().Subscribe(() =>
            {
                // Raising the flag lets the segment loop leave at its next check, before the
                // player is cleared.
                HttpDownload.StopDownload = true;
                Player.PlaylistClear();
                Player.Stop();
            });
            // NowPlayId is zeroed after the stop, so PlayNext then finds no current entry.
            ClearPlayList += () =>
            {
                StopMusic();
                NowPlayId = 0;
            };
        }

        /// <summary>
        /// 清空正在播放的信息
        /// </summary>
        protected void ResetMiniPlayerInfo()
        {
            // NowPlayId, IsLocal and PlayOrder are left as they are; only what is shown for the
            // track is cleared.
            NowPlayMusic = null;
            HeartBtnVisibility = Visibility.Hidden;
            MusicTime = TimeFormat(0);
            MusicTimeDouble = 0;
            PlayTime = TimeFormat(0);
            PlayTimeDouble = 0;
            IsDsd = false;
            Timer.IsEnabled = false;
            PlayVisibility = Visibility.Visible;
            PauseVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Waits for the segment thread, which ends once HttpDownload.StopDownload is set; segments
        /// it had not yet handed to the player are dropped.
        /// </summary>
        protected void CheckThreadStates()
        {
            // Bumping the number makes every pending dispatcher action and loop check of the
            // previous loader see a mismatch and do nothing.
            _playNumber++;
            // Cleared here so a MediaFinished from the stopped track does not wait for segments
            // that will never come.
            _segmentsLoading = false;
            _waitSegment = false;
            _isFinished = false;
            // Skips the join when the caller is the loader thread itself, since a thread joining
            // itself would never return. The loader only uses BeginInvoke, so joining it from the
            // UI thread cannot deadlock on its dispatcher calls.
            if (_segmentThread != null && _segmentThread != Thread.CurrentThread)
            {
                _segmentThread.Join();
            }
        }

        /// <summary>
        /// Seconds as mm:ss, e.g. 245 gives "04:05".
        /// </summary>
        protected string TimeFormat(double seconds)
        {
            // The fraction is dropped and minutes are not capped at 59, e.g. 59.9 gives "00:59"
            // and 6000 gives "100:00".
            int time = (int)seconds;
            return $"{time / 60:00}:{time % 60:00}";
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        private void StopMusic()
        {
            // The flag is set before the join so the old loop breaks out, and cleared after it so
            // the new loader can download.
            HttpDownload.StopDownload = true;
            CheckThreadStates();
            HttpDownload.StopDownload = false;
            Player.PlaylistClear();
            Player.Stop();
            ResetMiniPlayerInfo();
        }

        /// <summary>
        /// 播放音乐: a local queue entry goes to PlayLocalMusicEvent, any other id is played online,
        /// with the free-trial requests for a free-trial queue entry.
        /// </summary>
        private void PlayMusic(int musicId)
        {
            // A null item means the id is not in the queue; it is still played online, without the
            // free-trial requests.
            PlayListModel item = GetNowPlayList(musicId);
            if (item != null && item.isLocal)
            {
                // For a local entry no StopMusic runs here; only the id and the entry's tags are
                // passed on.
                NowPlayId = musicId;
                EventAggregator.GetEvent<PlayLocalMusicEvent>().Publish(new Dictionary<string, object>
                {
                    {"path", item.path},
                    {"album", item.album},
                    {"name", item.name},
                    {"image", item.icon},
                    {"artist", item.artist},
                    {"year", item.year},
                });
                return;
            }

            // StopMusic raises `_playNumber`, so the number captured below belongs to this track
            // alone.
            StopMusic();
            ViewModelBase.IsLocalMusic = false;
            IsLocal = Visibility.Collapsed;
            NowPlayId = musicId;
            ShowCurrentPlay();
            // Set before the thread starts, so a MediaFinished from here on waits for this track's
            // segments.
            _segmentsLoading = true;
            int number = _playNumber;
            // A background thread does not keep the process alive when the app closes.
            _segmentThread = new Thread(() => LoadOnlineMusic(musicId, item, number)) { IsBackground = true };
            _segmentThread.Start();
        }

        /// <summary>
        /// Track detail, segment list, then each segment downloaded, decrypted and handed to the
        /// player in order; the first one starts playback.
        /// </summary>
        private void LoadOnlineMusic(int musicId, PlayListModel item, int number)
        {
            try
            {
                // A free-trial queue entry switches both the detail and the segment request to
                // their free-trial versions.
                bool isFreeTrail = item != null && item.isFreeTrail;
                var detailRequest = new SingleDetailRequest
                {
                    header = new Header { sonySelectId = Sessions.userInfo.sonySelectId },
                    content = new SingleDetailRequestContent { musicId = musicId.ToString() }
                };
                // Blocking on Result is done here on the loader thread, not on the UI thread.
                SingleDetail detail = (isFreeTrail ? HttpFactory.GetFreeTrialSingleDetail(detailRequest) : HttpFactory.GetSingleDetail(detailRequest)).Result;
                // A non-"1" code or missing content ends loading and shows the server's message,
                // if any.
                if (detail?.result?.code != "1" || detail.content == null)
                {
                    ShowRefusal(detail?.result?.msg, number);
                    return;
                }
                if (detail.contentEncryption)
                {
                    // An encrypted detail carries its JSON in encrypcontent; after decryption it
                    // replaces content, so the code below reads one shape either way.
                    string str = AesHelper.AESDecrypt(detail.content.encrypcontent, Constant.SegmentKey + segmentKey2, Constant.SegmentIv + segmentIv2);
                    detail.content = JsonTools.JsonToObject<SingleDetailContent>(str);
                }
                SingleDetailContent music = detail.content;
                // A track without models has no indexId to ask segments for; loading ends with no
                // message.
                if (music.models.Count == 0)
                {
                    return;
                }

                var segmentRequest = new SegmentRequest
                {
                    header = new Header { sonySelectId = Sessions.userInfo.sonySelectId },
                    content = new SegmentRequestContent { indexId = music.models[0].indexId }
                };
                // Only the first model's indexId is used for the segment list.
                Segment segment = (isFreeTrail ? HttpFactory.GetFreeTrialSegmengs(segmentRequest) : HttpFactory.GetSegmengs(segmentRequest)).Result;
                if (segment?.result?.code != "1" || segment.content?.names == null)
                {
                    ShowRefusal(segment?.result?.msg, number);
                    return;
                }
                SegmentsContent segments = segment.content;

                // The bound properties are set on the UI thread, and only if no newer track has
                // started meanwhile.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (number != _playNumber)
                    {
                        return;
                    }
                    NowPlayMusic = music;
                    HeartBtnVisibility = music.isFollow == 1 ? Visibility.Visible : Visibility.Hidden;
                    MusicTime = TimeFormat(segments.time);
                    MusicTimeDouble = segments.time;
                }));
                // Checked again on this thread, so a superseded track neither reports a play nor
                // enters recently played.
                if (number != _playNumber)
                {
                    return;
                }
                // The upload's result is not checked; playback goes on whatever it returns.
                PutMusicRecord(musicId, segments);
                WriteRecentlyPlay(musicId, music, item);

                // Each track has its own folder named by musicId, so a replayed track writes into
                // the same place.
                string cacheDir = CachePath + musicId + "\\";
                Directory.CreateDirectory(cacheDir);
                // The cache keeps within the size chosen in Settings (none chosen: no limit); the
                // oldest track folders go first, never this track's.
                if (Sessions.CacheSize > 0)
                {
                    // Folders are sorted oldest write first, and each size sums only the files
                    // directly inside it.
                    var folders = new DirectoryInfo(CachePath).GetDirectories().OrderBy(d => d.LastWriteTime)
                        .Select(d => (dir: d, size: d.GetFiles().Sum(f => f.Length))).ToList();
                    long cacheSize = folders.Sum(f => f.size);
                    // The current track's folder counts toward the total but is never deleted.
                    foreach (var folder in folders.Where(f => f.dir.Name != musicId.ToString()))
                    {
                        // The limit is CacheSize gibibytes, e.g. CacheSize 2 gives 2 × 1073741824
                        // = 2147483648 bytes; deletion stops as soon as the total fits.
                        if (cacheSize <= Sessions.CacheSize * (1L << 30))
                        {
                            break;
                        }
                        cacheSize -= folder.size;
                        folder.dir.Delete(true);
                    }
                }
                // Segments are handled strictly in list order, so the player gets them in playing
                // order.
                for (int i = 0; i < segments.names.Count; i++)
                {
                    string file = cacheDir + segments.names[i];
                    // The segment URL is signed with AuthEncrypt before download.
                    string url = AesHelper.AuthEncrypt(segments.baseUrl + segments.names[i], Constant.MainKey + mainKey2);
                    // Stops on a close or stop request, on a newer track, or on a failed download;
                    // segments already queued still play, and the rest never come.
                    if (HttpDownload.StopDownload || number != _playNumber || !HttpDownload.Download(url, file))
                    {
                        break;
                    }
                    // Decryption happens on this thread, and only the decrypted file's path goes
                    // to the player.
                    string path = AesHelper.DecryptSegment(file, segments.secretKey);
                    bool first = i == 0;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (number != _playNumber)
                        {
                            return;
                        }
                        // With false the file is queued after those already loaded, not played at
                        // once.
                        Player.Load(path, false);
                        // The first segment starts playback; a later one resumes it only if
                        // playback had already run out of loaded segments.
                        if (first || _waitSegment)
                        {
                            _waitSegment = false;
                            Player.Resume();
                            Timer.IsEnabled = true;
                            PlayVisibility = Visibility.Hidden;
                            PauseVisibility = Visibility.Visible;
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                // Any failure ends loading for this track; only the stack trace is logged.
                LogHelper.Info(ex.StackTrace);
            }
            finally
            {
                // Queued through the dispatcher, so the flag clears only after every Load action
                // queued before it has run. A MediaFinished after that moves to the next track.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (number == _playNumber)
                    {
                        _segmentsLoading = false;
                    }
                }));
            }
        }

        /// <summary>
        /// Shows why the server did not give the track (e.g. a membership is needed), unless
        /// another track has been started since.
        /// </summary>
        private void ShowRefusal(string msg, int number)
        {
            // The refusal is logged even when no message came back; only a non-empty message
            // reaches the tip box.
            LogHelper.Info("播放失败: " + msg);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (number == _playNumber && !string.IsNullOrEmpty(msg))
                {
                    ShowTipBox(msg);
                }
            }));
        }

        /// <summary>
        /// 上传播放记录
        /// </summary>
        private void PutMusicRecord(int musicId, SegmentsContent segments)
        {
            // startTime is the local clock as text, and duration is the segment list's time in
            // seconds.
            HttpFactory.PutMusicRecord(new PutMusicDataRequest
            {
                header = new PutRecordDataHeader
                {
                    sonySelectId = Sessions.userInfo.sonySelectId,
                    channel = "win",
                    sdkNo = "1.0"
                },
                content = new PutMusicDataRequestContent
                {
                    musicId = musicId,
                    sampleRate = segments.sampleRate,
                    sampleBit = segments.sampleBit,
                    startTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    duration = segments.time
                }
            });
        }

        /// <summary>
        /// 最近播放: the track becomes the last row of RecentlyPlay, which Latest Play lists last
        /// row first.
        /// </summary>
        private void WriteRecentlyPlay(int musicId, SingleDetailContent music, PlayListModel item)
        {
            // Runs on the loader thread and creates the database file and table on first use.
            if (!File.Exists(Sessions.DbPath))
            {
                Sessions.SqLiteHelper.CreateDB();
            }
            Sessions.SqLiteHelper.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS RecentlyPlay(musicId int,musicName text,singer text,albumId int,albumName text,icon text,isFollow bool,isFree bool,rights text)");
            // Deleting first keeps one row per musicId, so a replayed track moves to the end
            // rather than appearing twice.
            Sessions.SqLiteHelper.ExecuteNonQuery("DELETE FROM RecentlyPlay WHERE musicId=@musicId", new SQLiteParameter("@musicId", musicId));
            Sessions.SqLiteHelper.ExecuteNonQuery(
                "INSERT INTO RecentlyPlay(musicId,musicName,singer,albumId,albumName,icon,isFollow,isFree,rights) VALUES (@musicId,@musicName,@singer,@albumId,@albumName,@icon,@isFollow,@isFree,@rights)",
                new SQLiteParameter("@musicId", musicId),
                new SQLiteParameter("@musicName", music.musicName ?? ""),
                new SQLiteParameter("@singer", music.singer ?? ""),
                new SQLiteParameter("@albumId", music.albumId),
                new SQLiteParameter("@albumName", music.albumName ?? ""),
                new SQLiteParameter("@icon", (music.icon ?? "").ToString()),
                new SQLiteParameter("@isFollow", music.isFollow == 1),
                new SQLiteParameter("@isFree", item != null && item.isFreeTrail),
                new SQLiteParameter("@rights", item?.rights ?? ""));
        }

        /// <summary>
        /// Plays the entry step places after (1) or before (-1) the playing one: through
        /// PlayListSource for Order (none past either end) and ListLoop, the same entry again when
        /// a SingleLoop track ends, and any entry of RandomList for Random.
        /// </summary>
        private void PlayNext(int step, bool ended)
        {
            // Under LockList, PlayListSource is copied so the search works on a fixed snapshot;
            // RandomList is read in place.
            PlayListModel next = null;
            lock (LockList)
            {
                var list = PlayOrder == PlayOrder.Random ? RandomList : new List<PlayListModel>(PlayListSource);
                if (list.Count > 0)
                {
                    // -1 when the playing id is not in the list; then step 1 picks the first
                    // entry.
                    int index = list.FindIndex(m => m.musicId == NowPlayId);
                    if (ended && PlayOrder == PlayOrder.SingleLoop && index >= 0)
                    {
                        next = list[index];
                    }
                    else if (PlayOrder == PlayOrder.Random)
                    {
                        // Any entry can come up, the playing one included.
                        next = list[_random.Next(list.Count)];
                    }
                    else if (index + step >= 0 && index + step < list.Count)
                    {
                        // e.g. 5 entries, index 2, step 1: entry 3.
                        next = list[index + step];
                    }
                    else if (PlayOrder != PlayOrder.Order)
                    {
                        // Wraps in ListLoop, and in SingleLoop when a button was pressed, e.g. 5
                        // entries, index 4, step 1: (4 + 1 + 5) % 5 = 0, the first entry. Order
                        // has no wrap and leaves next null.
                        next = list[(index + step + list.Count) % list.Count];
                    }
                }
            }

            if (next != null)
            {
                // Published after the lock is released.
                EventAggregator.GetEvent<PlayEvent>().Publish(next.musicId);
            }
            else if (ended)
            {
                // Only the end of a track marks the queue finished; a Next or Previous press past
                // either end in Order does nothing.
                _isFinished = true;
                Timer.IsEnabled = false;
                PlayVisibility = Visibility.Visible;
                PauseVisibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The last loaded file has ended: the next track, unless segments of this one are still
        /// on their way.
        /// </summary>
        private void Player_MediaFinished(object sender, EventArgs e)
        {
            // Playback has outrun the downloads; the next loaded segment resumes it instead of the
            // queue moving on.
            if (_segmentsLoading)
            {
                _waitSegment = true;
                return;
            }
            PlayNext(1, true);
        }
    }
}
