/*
 * Shows one purchased album's tracks and downloads them into GlobalData.DownloadPath, either one
 * at a time or as a checked batch. Navigating here loads the album from the server, sets each
 * track's state from the files already on disk, and starts a one-second timer. Both download
 * commands create an empty placeholder file and start a FileDownload at once or flag it waited,
 * depending on how many entries downList holds. They also record the track in the SQLite
 * DownloadInfo table. The timer treats a track as finished when a file with the URL's extension
 * appears; it then removes the track's entry from downList and starts a waited one.
 */
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using static SharedStructure.CommonData.Sessions;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Utilities.LogHelper;

namespace MainContent.ViewModel.Download
{
    public class BoughtMusicDetailViewModel : ViewModelBase
    {

        /// <summary>
        /// Album returned by the server in OnNavigatedTo; it is null between leaving the view and
        /// the next successful load.
        /// </summary>
        private GetPaidAlbumDetailContentAlbum _albumDetail;
        public GetPaidAlbumDetailContentAlbum AlbumDetail
        {
            get
            {
                return _albumDetail;
            }
            set
            {
                SetProperty(ref _albumDetail, value);
            }
        }

        /// <summary>
        /// Tracks checked through CheckedCommand and not yet started; BatchCommand works through
        /// them and then empties the list.
        /// </summary>
        List<GetPaidAlbumDetailTracksItem> downQueue = new List<GetPaidAlbumDetailTracksItem>();

        /// <summary>
        /// Created in the constructor; while it runs, PercentTimer_Tick polls the disk for finished
        /// tracks.
        /// </summary>
        DispatcherTimer percentTimer;

        private ICommand _downloadCommand;
        public ICommand DownloadCommand
        {
            get
            {
                if (_downloadCommand == null)
                {
                    _downloadCommand = new DelegateCommand<GetPaidAlbumDetailTracksItem>((item) =>
                    {
                        if (!Directory.Exists(GlobalData.DownloadPath))
                        {
                            Directory.CreateDirectory(GlobalData.DownloadPath);
                        }
                        // Names with a separator are skipped, so the track gets no placeholder, no
                        // entry and no record.
                        if (!IsPlainFileName(item.name))
                        {
                            return;
                        }
                        // No separator is inserted, so DownloadPath must end with one: "D:\Music\"
                        // + "Song" + 12 gives the placeholder "D:\Music\Song12", and the finished
                        // file is expected at "D:\Music\Song12.mp3" when the URL ends in ".mp3".
                        var localFile = GlobalData.DownloadPath + item.name + item.id;
                        // This extensionless file is what OnNavigatedTo later reads as state 1
                        // (started, not finished) if the view is opened again before the download
                        // ends.
                        if (!File.Exists(localFile))
                        {
                            File.Create(localFile).Close();
                        }

                        item.downloadState = 1;
                        FileDownload download = new FileDownload();
                        download.musicId = item.id;
                        download.localfile = localFile;
                        download.percent = item.percent;
                        download.downloadUrl = item.downloadUrl;
                        // At most two downloads are started directly: with two entries already in
                        // downList, a third is only flagged waited, and PercentTimer_Tick starts
                        // it when an earlier track finishes.
                        if (downList.Count < 2)
                        {
                            Task.Run(() =>
                            {
                                download.Download(item.downloadUrl);
                            });
                        }
                        else
                        {
                            download.waited = true;
                        }

                        // Waited entries are added too, so they count toward the limit and
                        // CheckedCommand and BatchCommand see their ids.
                        downList.Add(download);
                        SaveDownloadInfo(item);

                        // Checking IsEnabled first keeps an already running timer from being
                        // restarted.
                        if (!percentTimer.IsEnabled)
                        {
                            percentTimer.Start();
                        }

                    });
                }

                return _downloadCommand;
            }
        }
        // 添加下载队列
        private ICommand _checkedCommand;
        public ICommand CheckedCommand
        {
            get
            {
                if (_checkedCommand == null)
                {
                    // Keeps downQueue in step with a track's check box; the CheckBox itself is the
                    // parameter, and its DataContext must be a track item or nothing happens.
                    _checkedCommand = new DelegateCommand<CheckBox>((chk) =>
                    {
                        if (chk == null)
                        {
                            return;
                        }
                        GetPaidAlbumDetailTracksItem data = chk.DataContext as GetPaidAlbumDetailTracksItem;
                        if (data == null)
                        {
                            return;
                        }
                        // A hidden check box counts as unchecked, so its track leaves the queue; a
                        // track whose id is already in downList is not queued.
                        if (chk.IsChecked == true && chk.Visibility == Visibility.Visible)
                        {
                            if (!downList.Select(x => x.musicId).Contains(data.id))
                            {
                                downQueue.Add(data);
                            }
                        }
                        else
                        {
                            downQueue.Remove(data);
                        }
                    });
                }

                return _checkedCommand;
            }
        }

        private ICommand _batchCommand;
        public ICommand BatchCommand
        {
            get
            {
                if (_batchCommand == null)
                {
                    // The count check is made per item, so with downList empty and five tracks
                    // queued, the first two start (counts 0 and 1) and the other three are flagged
                    // waited (count 2 and up).
                    _batchCommand = new DelegateCommand(() =>
                    {
                        if (!Directory.Exists(GlobalData.DownloadPath))
                        {
                            Directory.CreateDirectory(GlobalData.DownloadPath);
                        }
                        foreach (var item in downQueue)
                        {
                            if (!IsPlainFileName(item.name))
                            {
                                continue;
                            }
                            // A track already in downList, e.g. downloaded singly after it was
                            // checked, is not downloaded a second time.
                            if (downList.Select(x => x.musicId).Contains(item.id))
                            {
                                continue;
                            }
                            var localFile = GlobalData.DownloadPath + item.name + item.id;
                            if (!File.Exists(localFile))
                            {
                                File.Create(localFile).Close();
                            }

                            item.downloadState = 1;
                            FileDownload download = new FileDownload();
                            download.musicId = item.id;
                            download.percent = item.percent;
                            download.localfile = localFile;
                            download.downloadUrl = item.downloadUrl;
                            if (downList.Count < 2)
                            {
                                Task.Run(() =>
                                {
                                    download.Download(item.downloadUrl);
                                });
                            }
                            else
                            {
                                download.waited = true;
                            }

                            downList.Add(download);
                            SaveDownloadInfo(item);
                            if (!percentTimer.IsEnabled)
                            {
                                percentTimer.Start();
                            }
                        }
                        // Cleared only after the loop, since changing a List while foreach
                        // enumerates it throws.
                        downQueue.Clear();
                    });
                }

                return _batchCommand;
            }
        }

        public BoughtMusicDetailViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
            if (percentTimer == null)
            {
                percentTimer = new DispatcherTimer();
                percentTimer.Interval = TimeSpan.FromSeconds(1);
                percentTimer.Tick += PercentTimer_Tick;
            }
        }

        /// <summary>
        /// Returns false for names holding a directory or volume separator, so the name joined to
        /// DownloadPath names a file directly in that folder; a null name passes.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return name == null || name.IndexOfAny(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, Path.VolumeSeparatorChar }) < 0;
        }

        // 保存下载记录
        private void SaveDownloadInfo(GetPaidAlbumDetailTracksItem item)
        {
            try
            {
                string sql = "CREATE TABLE IF NOT EXISTS DownloadInfo(albumName string,albumId int,icon string,musicName string,musicId int,size double,downloadUrl string, downloadPath string)";

                // The CREATE runs before every lookup, so the table exists the first time any
                // track is recorded.
                SqLiteHelper.ExecuteReader(sql);

                SQLiteParameter[] queryParameter =
                    {
                        new SQLiteParameter("@musicId", item.id),
                        new SQLiteParameter("@downloadPath", GlobalData.DownloadPath)
                    };
                // Records are keyed by musicId plus download folder: if the same track is already
                // recorded for the current DownloadPath, nothing is inserted, so starting it again
                // adds no second row.
                var dinfo = SqLiteHelper.ExecuteQuery("SELECT * FROM DownloadInfo WHERE musicId=@musicId AND downloadPath = @downloadPath", queryParameter);
                if ((dinfo != null) && (dinfo.Rows.Count > 0))
                {
                    return;
                }
                string sql1 = "INSERT INTO DownloadInfo(albumName,albumId,icon,musicName,musicId,size,downloadUrl,downloadPath) VALUES (@albumName,@albumId,@icon,@musicName,@musicId,@size,@downloadUrl,@downloadPath)";

                SQLiteParameter[] parameter =
                    {
                        new SQLiteParameter("@albumName",DbType.String),
                        new SQLiteParameter("@albumId",DbType.Int32),
                        new SQLiteParameter("@icon",DbType.String),
                        new SQLiteParameter("@musicName",DbType.String),
                        new SQLiteParameter("@musicId",DbType.Int32),
                        new SQLiteParameter("@size",DbType.Double),
                        new SQLiteParameter("@downloadUrl",DbType.String),
                        new SQLiteParameter("@downloadPath",DbType.String)
                    };
                // The album columns come from AlbumDetail, so this must run while an album is
                // loaded.
                parameter[0].Value = AlbumDetail.name;
                parameter[1].Value = AlbumDetail.id;
                parameter[2].Value = AlbumDetail.smallIcon;
                parameter[3].Value = item.name;
                parameter[4].Value = item.id;
                parameter[5].Value = item.size;
                parameter[6].Value = item.downloadUrl;
                parameter[7].Value = GlobalData.DownloadPath;

                SqLiteHelper.ExecuteNonQuery(sql1, parameter);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed; the caller has already started or queued the
                // download, so a failed record does not stop it.
                LogHelper.Error(ex);
                LogHelper.Info(ex.StackTrace);
            }
        }

        /// <summary>
        /// Looks only at tracks in state 1 whose final file (placeholder name plus URL extension)
        /// now exists, and sets them to state 2 with percent 100.
        /// </summary>
        private void PercentTimer_Tick(object sender, EventArgs e)
        {
            foreach (var track in AlbumDetail.tracks)
            {
                if ((track.downloadState == 1) && (File.Exists(GlobalData.DownloadPath + track.name + track.id + Path.GetExtension(track.downloadUrl))))
                {
                    track.downloadState = 2;
                    track.percent = 100;
                    var downTrack = downList.FirstOrDefault(x => x.musicId == track.id);
                    if (downTrack != null)
                    {
                        downList.Remove(downTrack);
                    }
                    // Each finished track starts at most one waited entry; clearing waited keeps a
                    // later tick from starting the same entry again.
                    var waitDown = downList.FirstOrDefault(x => x.waited == true);
                    if (waitDown != null)
                    {
                        Task.Run(() =>
                        {
                            waitDown.Download(waitDown.downloadUrl);
                        });
                        waitDown.waited = false;
                    }
                }
            }
        }

        /// <summary>
        /// Reads albumId, orderId and type from the navigation parameters that
        /// BoughtMusicViewModel.ShowDetailCommand sets.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);
            try
            {
                HttpFactory.GetPaidAlbumDetail(new GetPaidAlbumDetailRequest()
                {
                    content = new GetPaidAlbumDetailRequestContent()
                    {
                        albumId = navigationContext.Parameters["albumId"].ToString(),
                        orderId = navigationContext.Parameters["orderId"].ToString(),
                        type = navigationContext.Parameters["type"].ToString(),
                        sonySelectId = userInfo.sonySelectId
                    },
                    header = new DownloadHeader()
                    {
                        manufacturer = "Sony",
                        sdkNo = "1.0"
                    }
                }).ContinueWith(res =>
                {
                    // This continuation runs on a thread-pool thread. The result code "1" means
                    // success. The loading page is hidden on any other result too, and in the
                    // catch.
                    try
                    {
                        // res.Result throws if the request task faulted, and that exception lands
                        // in the inner catch.
                        if ((res.Result != null) && (res.Result.result.code == "1"))
                        {
                            AlbumDetail = res.Result.content.album;
                            // If the folder is missing, every track keeps the state the server
                            // returned.
                            if (Directory.Exists(GlobalData.DownloadPath))
                            {
                                foreach (var track in AlbumDetail.tracks)
                                {
                                    var localFile = GlobalData.DownloadPath + track.name + track.id;
                                    // The finished file is checked first, so a track is marked 2
                                    // even when its placeholder is still there as well.
                                    if (File.Exists(localFile + Path.GetExtension(track.downloadUrl)))
                                    {
                                        track.downloadState = 2;
                                    }
                                    else if (File.Exists(localFile))
                                    {
                                        track.downloadState = 1;
                                    }
                                }
                            }
                            EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                            // Starting the timer here lets tracks found in state 1 be watched
                            // until their files appear.
                            percentTimer.Start();
                        }
                        else
                        {
                            EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex);
                        LogHelper.Info(ex.StackTrace);
                        EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                    }
                });
            }
            catch (Exception)
            {
                // Only failures raised before the continuation is attached reach this catch.
                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
            }
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // PercentTimer_Tick reads AlbumDetail.tracks, so the timer is stopped in the same call
            // that clears the album; TabSelectIndex goes back to 0.
            AlbumDetail = null;
            TabSelectIndex = 0;
            percentTimer.Stop();
        }
    }
}
