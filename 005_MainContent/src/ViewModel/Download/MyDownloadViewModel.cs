/*
 * Drives the download page. On navigation it reads the DownloadInfo rows for the current download
 * path from SQLite on a worker thread and sorts each track by the file found on disk: a finished
 * file with an extension, an extension-less partial file, or nothing. DownloadCommand creates
 * FileDownload entries in downList, starting one at once while fewer than two entries exist and
 * marking the rest as waiting. A one-second DispatcherTimer copies each entry's percent onto its
 * track and removes finished entries. Each removal by completion, pause or delete then starts the
 * next waiting entry. Delete also clears the database row, the play list entries and both file
 * forms.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure;
using static SharedStructure.CommonData.Sessions;
using SharedStructure.ModelBase;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using HttpService;
using HttpService.Models;
using HttpService.Models.Response;
using MainContent.Utils;
using SharedStructure.PubSubEvent;
using Utilities.LogHelper;

namespace MainContent.ViewModel.Download
{
    public class MyDownloadViewModel : ViewModelBase
    {

        /// <summary>
        /// Created in the constructor and ticking on the UI thread. DownloadCommand and
        /// GetDownloadInfo start it; it stops when a completion leaves downList empty, or on
        /// navigation away.
        /// </summary>
        private DispatcherTimer percentTimer;

        /// <summary>
        /// Registered with LockList in the constructor, so GetDownloadInfo can add to it from a
        /// worker thread while the view is bound to it.
        /// </summary>
        private ObservableCollection<GetPaidAlbumDetailTracksItem> _downloadTracks = new ObservableCollection<GetPaidAlbumDetailTracksItem>();

        public ObservableCollection<GetPaidAlbumDetailTracksItem> DownloadTracks
        {
            get { return _downloadTracks; }
            set { SetProperty(ref _downloadTracks, value); }
        }

        /// <summary>
        /// Visible means the list is empty, so the empty-state shows. It is set after each load and
        /// when DeleteCommand removes the last track.
        /// </summary>
        private Visibility _haveData;
        public Visibility HaveData
        {
            get { return _haveData; }
            set { SetProperty(ref _haveData, value); }
        }

        private ICommand _pauseCommand;

        public ICommand PauseCommand
        {
            get
            {
                if (_pauseCommand == null)
                {
                    // The track is matched to an active or waiting entry by id. If none exists,
                    // for example because it already finished and was removed, the command does
                    // nothing and the track state is unchanged. Removing the entry also stops the
                    // timer from copying its progress.
                    _pauseCommand = new DelegateCommand<GetPaidAlbumDetailTracksItem>(track =>
                    {
                        var currentFile = downList.FirstOrDefault(x => x.musicId == track.id);
                        if (currentFile != null)
                        {
                            track.downloadState = (int) DownloadState.Pause;
                            currentFile.StopDownload = true;
                            downList.Remove(currentFile);
                            // A running download frees its slot, so the first waiting one starts
                            // now, as on a completion in PercentTimer_Tick.
                            if (!currentFile.waited)
                            {
                                StartNextWaiting();
                            }
                        }
                    });
                }

                return _pauseCommand;
            }
        }

        private ICommand _downloadCommand;
        public ICommand DownloadCommand
        {
            get
            {
                if (_downloadCommand == null)
                {
                    _downloadCommand = new DelegateCommand<GetPaidAlbumDetailTracksItem>(item =>
                    {
                        // The folder is created before any FileDownload writes into it, because
                        // file paths are built by direct concatenation onto DownloadPath.
                        if (!Directory.Exists(GlobalData.DownloadPath))
                        {
                            Directory.CreateDirectory(GlobalData.DownloadPath);
                        }
                        item.downloadState = (int)DownloadState.Downloading;

                        // The target is the download folder plus the sanitized name plus the id,
                        // with no extension. For example, name "A/B" with id 7 gives "A_B7".
                        // GetDownloadInfo treats this extension-less file as unfinished and the
                        // same name with the URL's extension as finished. The track's current
                        // percent is passed to the entry.
                        var info = new FileDownload
                        {
                            musicId = item.id,
                            localfile = GlobalData.DownloadPath + LocalFileName(item.name) + item.id,
                            percent = item.percent,
                            downloadUrl = item.downloadUrl
                        };

                        // downList counts waiting entries as well as running ones. With zero or
                        // one entry the download starts now; with two or more it is queued for
                        // StartNextWaiting.
                        if (downList.Count < 2)
                        {
                            Task.Run(() =>
                            {
                                // Download runs on the thread pool so the UI thread is not
                                // blocked; the timer reads progress through info.percent.
                                info.Download(item.downloadUrl);
                            });
                        }
                        else
                        {
                            info.waited = true;
                        }
                        // The entry is added whether it started or is waiting, so the timer, pause
                        // and delete can all find it by musicId.
                        downList.Add(info);

                        // The timer stops itself when downList empties, so each new download must
                        // restart it.
                        if (!percentTimer.IsEnabled)
                        {
                            percentTimer.Start();
                        }
                    });
                }

                return _downloadCommand;
            }
        }

        private ICommand _deleteCommand;

        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new DelegateCommand<GetPaidAlbumDetailTracksItem>(track =>
                    {
                        var currentFile = downList.FirstOrDefault(x => x.musicId == track.id);
                        if (currentFile != null)
                        {
                            // The delete flag is set on the entry in addition to StopDownload, so
                            // the running download is told to stop and that its file is being
                            // removed.
                            currentFile.StopDownload = true;
                            currentFile.delete = true;
                            downList.Remove(currentFile);
                            // As in PauseCommand, a freed slot starts the first waiting download.
                            if (!currentFile.waited)
                            {
                                StartNextWaiting();
                            }
                        }

                        DownloadTracks.Remove(track);
                        if (DownloadTracks.Count == 0)
                        {
                            HaveData = Visibility.Visible;
                        }
                        
                        System.Threading.Thread.Sleep(20);
                        // Only the row for this id under the current download path is removed;
                        // rows stored under another path stay.
                        SqLiteHelper.ExecuteNonQuery("DELETE FROM DownloadInfo WHERE musicId=@musicId AND downloadPath = @downloadPath",
                            new SQLiteParameter("@musicId", track.id), new SQLiteParameter("@downloadPath", GlobalData.DownloadPath));
                        // The play list entry is matched on the file name, sanitized name plus id,
                        // as the file was saved.
                        var stateSongCover = PlayListSource.FirstOrDefault(x => Path.GetFileNameWithoutExtension(x.path) == LocalFileName(track.name) + track.id);
                        if (stateSongCover != null)
                        {
                            PlayListSource.Remove(stateSongCover);
                            RandomList.Remove(stateSongCover);
                        }

                        // Both forms are removed: the extension-less partial file, and the
                        // finished file whose extension comes from the download URL, such as
                        // "A_B7.flac" for a URL ending in ".flac".
                        var file = GlobalData.DownloadPath + LocalFileName(track.name) + track.id;
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }

                        file = GlobalData.DownloadPath + LocalFileName(track.name) + track.id + Path.GetExtension(track.downloadUrl);
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                    });
                }

                return _deleteCommand;
            }
        }


        /// <summary>
        /// BindingOperations.EnableCollectionSynchronization ties DownloadTracks to LockList. The
        /// download path is resolved once: an already-set GlobalData value wins, then the
        /// DownloadPath app setting, then CurrentDirectory\Download\, which is saved back to the
        /// config. The trailing backslash matters because file names are appended without a
        /// separator.
        /// </summary>
        public MyDownloadViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
            BindingOperations.EnableCollectionSynchronization(DownloadTracks, LockList);
            if (percentTimer == null)
            {
                percentTimer = new DispatcherTimer();
                percentTimer.Interval = TimeSpan.FromSeconds(1);
                percentTimer.Tick += PercentTimer_Tick;
            }

            if (GlobalData.DownloadPath == null)
            {
                GlobalData.DownloadPath = ConfigurationManager.AppSettings["DownloadPath"];
                if (string.IsNullOrEmpty(GlobalData.DownloadPath))
                {
                    GlobalData.DownloadPath = Environment.CurrentDirectory+"\\Download\\";
                    LocalHiresOperation.SaveConfig(GlobalData.DownloadPath, "DownloadPath");
                }
            }
        }
        /// <summary>
        /// The loading overlay shown here is hidden again in GetDownloadInfo's finally block.
        /// Clearing first means a revisit shows a fresh list, not duplicates.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {

            EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);
            DownloadTracks.Clear();
            Task.Run(() =>
            {
                GetDownloadInfo();
            });
        }

        /// <summary>
        /// If the table or the folder is missing, nothing is added, and the finally block shows the
        /// empty state. If a row's value cannot be converted, the exception ends the loop, and the
        /// tracks added before it stay.
        /// </summary>
        void GetDownloadInfo()
        {
            try
            {
                if (SqLiteHelper.TableExits("DownloadInfo")&& Directory.Exists(GlobalData.DownloadPath))
                {
                    var dt = SqLiteHelper.ExecuteQuery("SELECT * FROM DownloadInfo WHERE downloadPath = @downloadPath",
                        new SQLiteParameter("@downloadPath", GlobalData.DownloadPath));
                    foreach (DataRow row in dt.Rows)
                    {
                        var track = new GetPaidAlbumDetailTracksItem
                        {
                            albums = row["albumName"].ToString(),
                            albumId = Convert.ToInt32(row["albumId"]),
                            icon = row["icon"].ToString(),
                            name = row["musicName"].ToString(),
                            id = Convert.ToInt32(row["musicId"]),
                            size = Convert.ToDouble(row["size"]),
                            downloadUrl = row["downloadUrl"].ToString()
                        };

                        var localFile = GlobalData.DownloadPath + LocalFileName(track.name) + track.id;                    
                        // The finished file is checked first, so a track with both files present
                        // counts as Downloaded with 100 percent.
                        if (File.Exists(localFile + Path.GetExtension(track.downloadUrl)))
                        {
                            track.percent = 100;
                            track.downloadState = (int)DownloadState.Downloaded;
                        }
                        else if (File.Exists(localFile))
                        {
                            // An entry still in downList supplies live progress. Otherwise the
                            // partial file counts as paused, and its percent is worked out by
                            // FileDownload.GetPercent from the URL and the file.
                            var currentFile = downList.FirstOrDefault(x => x.musicId == track.id);
                            if (currentFile != null)
                            {
                                track.percent = currentFile.percent;
                                track.downloadState = (int)DownloadState.Downloading;
                            }
                            else
                            {
                                track.percent = FileDownload.GetPercent(track.downloadUrl, localFile, track.id);
                                track.downloadState = (int)DownloadState.Pause;
                            }
                        }
                        else
                        {
                            // With no file at all, the row is kept only while its download is
                            // still in downList, for example when it has just started and the file
                            // is not yet created. Such a track is added with default percent and
                            // state. Any other row is deleted and skipped.
                            var currentFile = downList.FirstOrDefault(x => x.musicId == track.id);
                            if (currentFile == null)
                            {
                                SqLiteHelper.ExecuteNonQuery("DELETE FROM DownloadInfo WHERE musicId=@musicId AND downloadPath = @downloadPath",
                                    new SQLiteParameter("@musicId", track.id), new SQLiteParameter("@downloadPath", GlobalData.DownloadPath));
                                continue;
                            }
                        }

                        // Added under LockList, the lock the collection was made synchronized
                        // with, since this runs on a worker thread.
                        lock (LockList)
                        {
                            DownloadTracks.Add(track);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                LogHelper.Info(ex.StackTrace);
            }
            finally
            {
                // Also after a failure, the tracks read so far are shown and polled, and the
                // loading overlay is not left on screen. Visible here shows the empty-list state,
                // not the data.
                HaveData = DownloadTracks.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
                if (!percentTimer.IsEnabled)
                {
                    percentTimer.Start();
                }

                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
            }          
        }


        /// <summary>
        /// Each character invalid in a file name becomes '_'; for example, "Live: Part 1?" becomes
        /// "Live_ Part 1_". A null name returns null, which concatenates as an empty string.
        /// </summary>
        private static string LocalFileName(string name)
        {
            if (name == null)
            {
                return null;
            }

            var invalidChars = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
        }

        /// <summary>
        /// Runs on the UI thread every second. Progress is copied only for tracks that still have
        /// an entry in downList. Any exception, such as DownloadTracks changing during the loop,
        /// silently ends this tick, and the next tick tries again.
        /// </summary>
        private void PercentTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                foreach (var track in DownloadTracks)
                {
                    var currentTrack = downList.FirstOrDefault(x => x.musicId == track.id);
                    if (currentTrack != null)
                    {
                        track.percent = currentTrack.percent;
                        // At 100 percent or more the entry leaves downList. Its slot goes to the
                        // next waiting download, and the timer stops only when downList has no
                        // entries left.
                        if (track.percent >= 100)
                        {
                            track.downloadState = (int)DownloadState.Downloaded;
                            downList.Remove(currentTrack);
                            StartNextWaiting();

                            if (downList.Count == 0)
                            {
                                percentTimer.Stop();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {              
            }

        }




        /// <summary>
        /// Starts the first waiting download, if any. Its waited flag is cleared so the same queued
        /// entry is not started twice by later completions.
        /// </summary>
        private void StartNextWaiting()
        {
            var next = downList.FirstOrDefault(x => x.waited);
            if (next != null)
            {
                Task.Run(() =>
                {
                    next.Download(next.downloadUrl);
                });
                next.waited = false;
            }
        }

        /// <summary>
        /// Stopping the timer halts progress copying while the page is away; running downloads are
        /// not told to stop here. On return, OnNavigatedTo reloads the list and GetDownloadInfo
        /// restarts the timer.
        /// </summary>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {         
            percentTimer.Stop();
            HaveData = Visibility.Collapsed;
        }
    }
}
