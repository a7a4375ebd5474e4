/*
 * Runs the local high-resolution music library page: it keeps a list of sync folders, scans them
 * in the background and offers commands to sort, browse and play the results. A
 * LocalHiresOperation instance fills the album, artist, single-song and counter collections in
 * place. It also saves them to a local file and loads them back once, on the first navigation to
 * the page. A sync clears those shared collections, sets the operation's stop flag to false and
 * queues the scan. The continuation then resets the UI, publishes which placeholder texts to show
 * and saves when music was found. The play commands rebuild the shared play list and random list
 * under LockList, set NowPlayId and publish PlayLocalMusicEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Regions;
using Prism.Events;
using System.Windows;
using Prism.Mvvm;
using System.Windows.Controls;
using Prism.Commands;
using System.Windows.Input;
using static MainContent.Utils.LocalHiresOperation;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Utilities.ReflectionHelper;
using System.Windows.Controls.Primitives;
using Prism.Interactivity.InteractionRequest;
using SharedStructure.PubSubEvent;
using Microsoft.VisualBasic.Devices;

namespace MainContent.ViewModel.LocalHires
{
    /// <summary>
    /// Popup-capable view model; Title, Content, Notification, ClosePopupWindow, PlayListSource,
    /// LockList, ShowCurrentPlay, RegionManager and EventAggregator are used here but come from the
    /// base classes.
    /// </summary>
    public class LocalHiresMainViewModel : SharedStructure.ModelBase.PopupWindowViewModelBase
    {
        #region parameter
        /// <summary>
        /// Set on the first OnNavigatedTo whether or not the cache file exists, so the cache is
        /// read at most once per instance.
        /// </summary>
        private bool _syncDataLoaded = false;
        /// <summary>
        /// Relative file name, so File.Exists and the load and save calls resolve it against the
        /// process's current directory.
        /// </summary>
        private string LocalHiresSyncDataBaseName = "LocalHires.Sync";
        /// <summary>
        /// One shared worker: its IsScanStop flag is written here to start or stop a scan, and its
        /// hasLocalMusicFound flag is read after the scan to choose the outcome.
        /// </summary>
        private MainContent.Utils.LocalHiresOperation LoaclHiresOperation = new MainContent.Utils.LocalHiresOperation();

        private ICommand _dbClickCommand;
        private ICommand _listBoxDoubleClickCommand;
        private ICommand _scanningMaskMouseLeftButtonDownCommand;

        private ICommand _loadingRowCommand;
        private ICommand _azSortCommand;
        private ICommand _gridDoubleClickCommand;

        private ICommand _zaSortCommand;

        private ICommand _albumOrderSortCommand;


        private ICommand _playAllLocalHiresCmd;

        private ICommand _playCurrentSongCommand;

        private string _singleSongIndex = "0";


        /// <summary>
        /// Both placeholder texts start visible and are switched only by the
        /// LocalMusicStringVisibilityEvent handler set up in the constructor.
        /// </summary>
        private Visibility _notFoundLocalMusicStringVisibility = Visibility.Visible;
        private Visibility _setSyncFolderStringVisibility = Visibility.Visible;

 
        /// <summary>
        /// Status text next to the sync arrow; the sync command, its continuation and the event
        /// handler all write it.
        /// </summary>
        private string _syncArrowBdString = string.Empty;

        /// <summary>
        /// Shown for the length of a scan; a click on it goes through
        /// ScanningMaskMouseLeftButtonDownCommand to the interrupt prompt.
        /// </summary>
        private Visibility _scanningMaskVisibility = Visibility.Collapsed;
        private Visibility _sortViewVisibility = Visibility.Visible;
        private Visibility _sortDialogVisibility = Visibility.Collapsed;
        private Visibility _localHiresArtistViewVisibility = Visibility.Visible;
        private ICommand _closeSortDialogCmd;
        private ICommand _openSortDialogCmd;

        private Visibility _localHiresAlbumListBoxVisibility = Visibility.Collapsed;
        private Visibility _singleSongSortListVisibility = Visibility.Collapsed;
        private Visibility _syncAniVisibility = Visibility.Collapsed;
        private Visibility _syncArrowBorderVisibility = Visibility.Collapsed;
        private Visibility _stopSyncButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// These collections are handed by reference to the loader and scanner, which fill them;
        /// the sync command clears them in place instead of assigning new ones, so the bound views
        /// and the worker keep sharing the same objects.
        /// </summary>
        private ObservableCollection<LocalHiresAlbum> _localHiresSingleSongAlbumOrderList = new ObservableCollection<LocalHiresAlbum>();
        private LocalHiresSingleSong _alphabeticalSingleSongList = new LocalHiresSingleSong();
        private LocalHiresSingleSong _antiAlphabeticalSingleSongList = new LocalHiresSingleSong();
        /// <summary>
        /// Points at either the A-Z or the Z-A list object; the sort commands only swap this
        /// reference.
        /// </summary>
        private LocalHiresSingleSong _localHiresSingleSongList = null;
        private ObservableCollection<LocalHiresAlbum> _localHiresAlbumList = new ObservableCollection<LocalHiresAlbum>();

        

        private ObservableCollection<NameInitialArtist> _localHiresNameInitialArtistList = new ObservableCollection<NameInitialArtist>();
        private ObservableCollection<string> _syncFolderList = new ObservableCollection<string>();
        /// <summary>
        /// Three counters filled by the scan or load; only index 0 is read here, where a zero after
        /// a sync turns the outcome into not found.
        /// </summary>
        private ObservableCollection<int> _number = new ObservableCollection<int>();

        private ObservableCollection<MusicMeta> _musicMetaList = new ObservableCollection<MusicMeta>();
        private DelegateCommand _syncLocalHiresCmd;
        private ICommand _playCurrentLocalHiresAlbumCommand;
        private ICommand _showCurrentLocalHiresAlbumDetailCommand;
        private ICommand _showCurrentArtistDetailCommand;
        private ICommand _syncCancelCmd;
        private ICommand _syncInterruptCmd;
        /// <summary>
        /// True from the moment a scan is queued until its continuation runs.
        /// </summary>
        private bool _interruptedEnable = false;
        private ICommand _openFolderBrowserCmd;
        private ICommand _removeSyncFolderCmd;
        private ICommand _openFolderSelectorCmd;
        private ICommand _closeFolderSelectorCmd;
        private Visibility _syncFolderSelectorVisibility=Visibility.Collapsed;
        /// <summary>
        /// False while a scan runs, so folder selection can be disabled meanwhile.
        /// </summary>
        private bool _selectSyncFolderEnable=true;
        /// <summary>
        /// Raised by the two interrupt-request commands; its callback CloseSyncAnimation decides
        /// from the returned content whether to stop the scan.
        /// </summary>
        public InteractionRequest<INotification> SyncInterruptNotificationRequest { get; set; } 
        #endregion

        /// <summary>
        /// Builds the empty shared collections and subscribes to the placeholder-visibility event,
        /// which any publisher, including this class, can drive.
        /// </summary>
        public LocalHiresMainViewModel(IRegionManager regionManager, IEventAggregator eventAggregator) : base(eventAggregator, regionManager)
        {
            RegionManager = regionManager;
            EventAggregator = eventAggregator;
            SyncInterruptNotificationRequest = new InteractionRequest<INotification>();
            _localHiresNameInitialArtistList = new ObservableCollection<NameInitialArtist>();
            _localHiresAlbumList = new ObservableCollection<LocalHiresAlbum>();
            _localHiresSingleSongAlbumOrderList = new ObservableCollection<LocalHiresAlbum>();
            _alphabeticalSingleSongList = new LocalHiresSingleSong();
            // Both single-song lists need non-null inner collections, because the sync command
            // clears them and the play commands iterate MusicList before any scan has run.
            _alphabeticalSingleSongList.MusicList = new ObservableCollection<MusicMeta>();
            _alphabeticalSingleSongList.SerialNumberList = new ObservableCollection<string>();
            _antiAlphabeticalSingleSongList = new LocalHiresSingleSong();
            _antiAlphabeticalSingleSongList.MusicList = new ObservableCollection<MusicMeta>();
            _antiAlphabeticalSingleSongList.SerialNumberList = new ObservableCollection<string>();
            // The single-song view starts in A-Z order.
            _localHiresSingleSongList = _alphabeticalSingleSongList;
            _number = new ObservableCollection<int>();
            // Exactly three slots are required, because the sync command writes Number[0] through
            // Number[2] by index and would throw on a shorter list.
            _number.Add(0);
            _number.Add(0);
            _number.Add(0);
            // The payload is two flags: the first says music was found, the second controls the
            // set-sync-folder hint; payloads that are null or not of length two are ignored.
            EventAggregator.GetEvent<LocalMusicStringVisibilityEvent>().Subscribe((p) =>
              {
                  if(p!=null && p.Length == 2)
                  {
                      // Example: {true, true} hides both placeholders; {false, true} shows the
                      // not-found text, sets the status text and hides the folder hint.
                      if (p[0])
                      {
                          this.NotFoundLocalMusicStringVisibility = Visibility.Hidden;
                      }
                      else
                      {
                          this.NotFoundLocalMusicStringVisibility = Visibility.Visible;
                          this.SyncArrowBdString = "未发现音乐";
                      }
                      if (p[1])
                          this.SetSyncFolderStringVisibility = Visibility.Hidden;
                      else
                          this.SetSyncFolderStringVisibility = Visibility.Visible;
                  }
              });
        }

        /// <summary>
        /// Makes sure the download folder is a sync folder, then on the first visit only starts
        /// loading the saved library in the background.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // This is an exact, case-sensitive match, unlike HasContain, so the same folder
            // spelled with different case would be added a second time.
            if (!SyncFolderList.Contains(GlobalData.DownloadPath))
            {
                SyncFolderList.Add(GlobalData.DownloadPath);
                // The sync command's can-execute test reads the folder count, so it is re-queried
                // after the list grows.
                SyncLocalHiresCmd.RaiseCanExecuteChanged();
            }


           
              if(!this._syncDataLoaded)
              {
                  if(File.Exists(LocalHiresSyncDataBaseName))
                  {
                      // Not awaited: navigation finishes at once, and the collections fill in from
                      // a pool thread as the loader works.
                      Task.Run(() =>
                      {
                      LoaclHiresOperation.LoadLocalHires(this.LocalHiresSyncDataBaseName, this.LocalHiresAlbumList, this.LocalHiresNameInitialArtistList, this.LocalHiresSingleSongAlbumOrderList, this.AlphabeticalSingleSongList, this.AntiAlphabeticalSingleSongList, this.Number, this.EventAggregator);
                      }
                      );
                  }
                  
                  // Marked as loaded even when the cache file is missing, so a later visit does
                  // not try again.
                  this._syncDataLoaded = true;
              }


        }

        #region interface

        #region partial

        public string SingleSongIndex
        {
            get
            {
                return _singleSongIndex;
            }
            set
            {
                base.SetProperty(ref _singleSongIndex, value, "SingleSongIndex");
            }
        }


        public string SyncArrowBdString
        {
            get
            {
                return _syncArrowBdString;
            }
            set
            {
                base.SetProperty(ref _syncArrowBdString, value, "SyncArrowBdString");
            }
        }
        #endregion
        /// <summary>
        /// Flips the passed toggle button; with a null IsChecked the negation stays null, and a
        /// null button is ignored.
        /// </summary>
        public ICommand DbClickCommand
        {
            get
            {
                if (_dbClickCommand == null)
                    _dbClickCommand = new DelegateCommand<ToggleButton>(
                        tb =>
                        {
                            if (tb != null)
                                tb.IsChecked = !tb.IsChecked;
                        }
                    );
                return _dbClickCommand;
            }
        }

        /// <summary>
        /// Plays the double-clicked song and replaces the play list with the whole single-song
        /// collection, numbered from 1.
        /// </summary>
        public ICommand ListBoxDoubleClickCommand
        {
            get
            {
                if (_listBoxDoubleClickCommand == null)
                    _listBoxDoubleClickCommand = new DelegateCommand<MusicMeta>(
                        item =>
                        {
                            // Reset first, so the id stays -1 if no entry in the list has the
                            // clicked path.
                            SharedStructure.ModelBase.ViewModelBase.NowPlayId = -1;
                            Dictionary<string, object> Parameters = new Dictionary<string, object>
                                {
                                    { "path",item.path},
                                    { "album",item.album},
                                    { "name",item.name},
                                    { "image",item.imageData},
                                    { "artist",item.artist},
                                    { "year",item.year}
                                };
                            // Playback is requested before the play list is rebuilt below.
                            EventAggregator.GetEvent<SharedStructure.PubSubEvent.PlayLocalMusicEvent>().Publish(Parameters);

                            // Both the visible play list and the random list are emptied and
                            // refilled together, so their entries stay in the same order and share
                            // the same ids.
                            this.PlayListSource.Clear();
                            SharedStructure.ModelBase.ViewModelBase.RandomList.Clear();
                            int i = 0;
                            // Always built from AlphabeticalSingleSongList, whichever order
                            // LocalHiresSingleSongList currently shows.
                            foreach (var m in AlphabeticalSingleSongList.MusicList)
                            {
                                var model = new SharedStructure.ModelBase.PlayListModel
                                {
                                    artist = m.title,
                                    icon = m.imageData,
                                    path = m.path,
                                    name = m.name,
                                    year = m.year,
                                    isLocal = true,
                                    musicId=++i
                                };
                                // Both additions are made under the base class's LockList, so code
                                // that takes the same lock sees the two lists change together.
                                lock (LockList)
                                {
                                    this.PlayListSource.Add(model);
                                    SharedStructure.ModelBase.ViewModelBase.RandomList.Add(model);
                                }
                                // Example: songs A, B, C and a click on B give ids 1, 2, 3 and
                                // NowPlayId 2; with duplicate paths the last match wins.
                                if (m.path == item.path)
                                    SharedStructure.ModelBase.ViewModelBase.NowPlayId = model.musicId;
                            }
                            ShowCurrentPlay();
                        }
                    );
                return _listBoxDoubleClickCommand;
            }
        }

        /// <summary>
        /// Opens the sync-interrupt prompt when the scanning mask is clicked; it does the same as
        /// SyncInterruptRequestCmd.
        /// </summary>
        public ICommand ScanningMaskMouseLeftButtonDownCommand
        {
            get
            {
                if (_scanningMaskMouseLeftButtonDownCommand == null)
                    _scanningMaskMouseLeftButtonDownCommand = new DelegateCommand(
                        () =>
                        {
                            this.Title =  "温馨提示";
                            this.Content = "SyncInterruptRequest";
                            this.EventAggregator.GetEvent<ShellMaskVisibilityEvent>().Publish(Visibility.Visible);
                            // The view model itself is passed as the notification, and
                            // CloseSyncAnimation runs when the prompt closes.
                            SyncInterruptNotificationRequest.Raise(this, CloseSyncAnimation);
                        }
                    );
                return _scanningMaskMouseLeftButtonDownCommand;
            }
        }

        /// <summary>
        /// Attaches a LoadingRow handler to the passed grid that numbers its rows; every execution
        /// attaches one more handler.
        /// </summary>
        public ICommand LoadingRowCommand
        {
            get
            {
                if (_loadingRowCommand == null)
                    _loadingRowCommand = new DelegateCommand<DataGrid>(
                        p =>
                        {
                            p.LoadingRow += (sender, e) =>
                            {
                                // Row indexes start at 0, so the first row gets the tag "1" and
                                // the tenth gets "10".
                                e.Row.Tag = (e.Row.GetIndex() + 1).ToString();
                            };
                        }
                    );
                return _loadingRowCommand;
            }
        }


        /// <summary>
        /// Shows the single-song list in A-Z order by pointing LocalHiresSingleSongList at the
        /// prebuilt list; no sorting happens here.
        /// </summary>
        public ICommand AzSortCommand
        {
            get
            {
                if (_azSortCommand == null)
                    _azSortCommand = new DelegateCommand(
                        () =>
                        {
                            LocalHiresSingleSongList = AlphabeticalSingleSongList;
                            SortDialogVisibility = Visibility.Collapsed;
                            SingleSongSortListVisibility = Visibility.Visible;
                        }
                    );
                return _azSortCommand;
            }
        }
        /// <summary>
        /// Same behavior as ListBoxDoubleClickCommand, for a double click in the grid: play the
        /// clicked song and rebuild the play list from the A-Z list.
        /// </summary>
        public ICommand GridDoubleClickCommand
        {
            get
            {
                if (_gridDoubleClickCommand == null)
                    _gridDoubleClickCommand = new DelegateCommand<MusicMeta>(
                        item =>
                        {
                            SharedStructure.ModelBase.ViewModelBase.NowPlayId = -1;
                            Dictionary<string, object> Parameters = new Dictionary<string, object>
                                {
                                    { "path",item.path},
                                    { "album",item.album},
                                    { "name",item.name},
                                    { "image",item.imageData},
                                    { "artist",item.artist},
                                    { "year",item.year}
                                };
                            EventAggregator.GetEvent<SharedStructure.PubSubEvent.PlayLocalMusicEvent>().Publish(Parameters);

                            this.PlayListSource.Clear();
                            SharedStructure.ModelBase.ViewModelBase.RandomList.Clear();
                            int i = 0;
                            foreach (var m in AlphabeticalSingleSongList.MusicList)
                            {
                                var model = new SharedStructure.ModelBase.PlayListModel
                                {
                                    artist = m.title,
                                    icon = m.imageData,
                                    path = m.path,
                                    name = m.name,
                                    year = m.year,
                                    isLocal = true,
                                    musicId=++i
                                };
                                lock (LockList)
                                {
                                    this.PlayListSource.Add(model);
                                    SharedStructure.ModelBase.ViewModelBase.RandomList.Add(model);
                                }
                                if (m.path == item.path)
                                    SharedStructure.ModelBase.ViewModelBase.NowPlayId = model.musicId;
                            }
                            ShowCurrentPlay();
                        }
                    );
                return _gridDoubleClickCommand;
            }
        }


        /// <summary>
        /// Shows the single-song list in Z-A order by swapping in the second prebuilt list.
        /// </summary>
        public ICommand ZaSortCommand
        {
            get
            {
                if (_zaSortCommand == null)
                    _zaSortCommand = new DelegateCommand(
                        () =>
                        {
                            LocalHiresSingleSongList = AntiAlphabeticalSingleSongList;
                            SortDialogVisibility = Visibility.Collapsed;
                            SingleSongSortListVisibility = Visibility.Visible;
                        }
                    );
                return _zaSortCommand;
            }
        }

        /// <summary>
        /// Closes the sort dialog and hides the single-song list; LocalHiresSingleSongList keeps
        /// its current value.
        /// </summary>
        public ICommand AlbumOrderSortCommand
        {
            get
            {
                if (_albumOrderSortCommand == null)
                    _albumOrderSortCommand = new DelegateCommand(
                        () =>
                        {
                            SortDialogVisibility = Visibility.Collapsed;
                            SingleSongSortListVisibility = Visibility.Collapsed;
                        }
                    );
                return _albumOrderSortCommand;
            }
        }

        /// <summary>
        /// Publishes the whole view model on AddToPlayListEvent, so subscribers can read its lists
        /// themselves.
        /// </summary>
        public ICommand PlayAllLocalHiresCmd
        {
            get
            {
                if (_playAllLocalHiresCmd == null)
                    _playAllLocalHiresCmd = new DelegateCommand(
                        () =>
                        {
#pragma warning disable CS0618
                            EventAggregator.GetEvent<SharedStructure.PubSubEvent.AddToPlayListEvent>().Publish(this);
#pragma warning restore CS0618
                        });
                return _playAllLocalHiresCmd;
            }
        }


        /// <summary>
        /// Plays the given song and rebuilds the play list from the A-Z list, matching the current
        /// song by name rather than by path.
        /// </summary>
        public ICommand PlayCurrentSongCommand
        {
            get
            {
                if (_playCurrentSongCommand == null)
                    _playCurrentSongCommand = new DelegateCommand<MusicMeta>(
                        music =>
                        {
                            // NowPlayId is not reset here, so when no name matches it keeps its
                            // previous value.
                            Dictionary<string, object> Parameters = new Dictionary<string, object>
                                {
                                    { "path",music.path},
                                    { "album",music.album},
                                    { "name",music.name},
                                    { "image",music.imageData},
                                    { "artist",music.artist},
                                    { "year",music.year}
                                };
                            EventAggregator.GetEvent<SharedStructure.PubSubEvent.PlayLocalMusicEvent>().Publish(Parameters);

                            this.PlayListSource.Clear();
                            SharedStructure.ModelBase.ViewModelBase.RandomList.Clear();

                            int i = 0;
                            foreach (var m in AlphabeticalSingleSongList.MusicList)
                            {
                                var model = new SharedStructure.ModelBase.PlayListModel
                                {
                                    artist = m.title,
                                    icon = m.imageData,
                                    path = m.path,
                                    name = m.name,
                                    year = m.year,
                                    isLocal = true,
                                    musicId=++i
                                };
                                // Here i has already been incremented, so it equals model.musicId;
                                // with duplicate names the last match wins.
                                if (m.name == music.name)
                                    SharedStructure.ModelBase.ViewModelBase.NowPlayId = i;
                                lock (LockList)
                                {
                                    this.PlayListSource.Add(model);
                                    SharedStructure.ModelBase.ViewModelBase.RandomList.Add(model);
                                }
                            }
                            ShowCurrentPlay();
                        });
                return _playCurrentSongCommand;
            }
        }

        public Visibility NotFoundLocalMusicStringVisibility
        {
            get
            {
                return _notFoundLocalMusicStringVisibility;
            }
            set
            {
                base.SetProperty(ref this._notFoundLocalMusicStringVisibility, value, "NotFoundLocalMusicStringVisibility");
            }
        }

        public Visibility SetSyncFolderStringVisibility
        {
            get
            {
                return _setSyncFolderStringVisibility;
            }
            set
            {
                base.SetProperty(ref this._setSyncFolderStringVisibility, value, "SetSyncFolderStringVisibility");
            }
        }

        public Visibility ScanningMaskVisibility
        {
            get
            {
                return _scanningMaskVisibility;
            }
            set
            {
                base.SetProperty(ref this._scanningMaskVisibility, value, "ScanningMaskVisibility");
            }
        }
        public Visibility SortViewVisibility
        {
            get
            {
                return _sortViewVisibility;
            }
            set
            {
                base.SetProperty(ref this._sortViewVisibility, value, "SortViewVisibility");
            }
        }

        public Visibility LocalHiresArtistViewVisibility
        {
            get
            {
                return _localHiresArtistViewVisibility;
            }
            set
            {
                base.SetProperty(ref this._localHiresArtistViewVisibility, value, "LocalHiresArtistViewVisibility");
            }
        }

        public Visibility SortDialogVisibility
        {
            get
            {
                return _sortDialogVisibility;
            }
            set
            {
                base.SetProperty(ref this._sortDialogVisibility, value, "SortDialogVisibility");
            }
        }

        /// <summary>
        /// Only hides the sort dialog; the chosen sort order stays as it is.
        /// </summary>
        public ICommand CloseSortDialogCmd
        {
            get
            {
                if (_closeSortDialogCmd == null)
                    _closeSortDialogCmd = new DelegateCommand(
                        () =>
                        {
                            this.SortDialogVisibility = Visibility.Collapsed;
                        }
                        );
                return _closeSortDialogCmd;
            }
        }

        /// <summary>
        /// Toggles the sort dialog based on the passed border's current visibility rather than on
        /// SortDialogVisibility.
        /// </summary>
        public ICommand OpenSortDialogCmd
        {
            get
            {
                if (_openSortDialogCmd == null)
                    _openSortDialogCmd = new DelegateCommand<System.Windows.Controls.Border>(
                        b =>
                        {
                            // Collapsed or Hidden counts as closed and opens the dialog; Visible
                            // closes it.
                            if (b.Visibility == Visibility.Collapsed || b.Visibility == Visibility.Hidden)
                            {
                                SortDialogVisibility = Visibility.Visible;
                            }
                            else
                            {
                                SortDialogVisibility = Visibility.Collapsed;
                            }
                        }
                        );
                return _openSortDialogCmd;
            }
        }

        public Visibility LocalHiresAlbumListBoxVisibility
        {
            get
            {
                return _localHiresAlbumListBoxVisibility;
            }
            set
            {
                base.SetProperty(ref this._localHiresAlbumListBoxVisibility, value, "LocalHiresAlbumListBoxVisibility");
            }
        }
        public Visibility SingleSongSortListVisibility
        {
            get
            {
                return _singleSongSortListVisibility;
            }
            set
            {
                base.SetProperty(ref this._singleSongSortListVisibility, value, "SingleSongSortListVisibility");
            }
        }

        public Visibility SyncAniVisibility
        {
            get
            {
                return _syncAniVisibility;
            }
            set
            {
                base.SetProperty(ref this._syncAniVisibility, value, "SyncAniVisibility");
            }
        }

        public Visibility SyncArrowBorderVisibility
        {
            get
            {
                return _syncArrowBorderVisibility;
            }
            set
            {
                base.SetProperty(ref this._syncArrowBorderVisibility, value, "SyncArrowBorderVisibility");
            }
        }

        public ObservableCollection<LocalHiresAlbum> LocalHiresSingleSongAlbumOrderList
        {
            get
            {
                return _localHiresSingleSongAlbumOrderList;
            }
            set
            {
                base.SetProperty(ref this._localHiresSingleSongAlbumOrderList, value, "LocalHiresSingleSongAlbumOrderList");
            }
        }

        public LocalHiresSingleSong AlphabeticalSingleSongList
        {
            get
            {
                return _alphabeticalSingleSongList;
            }
            set
            {
                base.SetProperty(ref this._alphabeticalSingleSongList, value, "AlphabeticalSingleSongList");
            }
        }

        public LocalHiresSingleSong AntiAlphabeticalSingleSongList
        {
            get
            {
                return _antiAlphabeticalSingleSongList;
            }
            set
            {
                base.SetProperty(ref this._antiAlphabeticalSingleSongList, value, "AntiAlphabeticalSingleSongList");
            }
        }

        public LocalHiresSingleSong LocalHiresSingleSongList
        {
            get
            {
                return _localHiresSingleSongList;
            }
            set
            {
                base.SetProperty(ref this._localHiresSingleSongList, value, "LocalHiresSingleSongList");
            }
        }
        public Visibility StopSyncButtonVisibility
        {
            get
            {
                return _stopSyncButtonVisibility;
            }
            set
            {
                base.SetProperty(ref this._stopSyncButtonVisibility, value, "StopSyncButtonVisibility");
            }
        }

        public ObservableCollection<LocalHiresAlbum> LocalHiresAlbumList
        {
            get
            {
                return _localHiresAlbumList;
            }
            set
            {
                base.SetProperty(ref this._localHiresAlbumList, value, "LocalHiresAlbumList");
            }
        }



        public ObservableCollection<NameInitialArtist> LocalHiresNameInitialArtistList
        {
            get
            {
                return _localHiresNameInitialArtistList;
            }
            set
            {
                base.SetProperty(ref this._localHiresNameInitialArtistList, value, "LocalHiresNameInitialArtistList");
            }
        }

        public ObservableCollection<int> Number
        {
            get
            {
                return _number;
            }
            set
            {
                base.SetProperty(ref this._number, value, "Number");
            }
        }

        /// <summary>
        /// Rescans all sync folders in the background; it can run only while at least one folder is
        /// listed.
        /// </summary>
        public DelegateCommand SyncLocalHiresCmd
        {
            get
            {
                if (_syncLocalHiresCmd == null)
                    _syncLocalHiresCmd = new DelegateCommand(
                        () =>
                        {
                            // The album list and the sync arrow are shown, and the folder selector
                            // is closed before the scan starts.
                            this.LocalHiresAlbumListBoxVisibility = Visibility.Visible;
                            this.SyncFolderSelectorVisibility = Visibility.Collapsed;
                            this.SyncArrowBorderVisibility = Visibility.Visible;
                            // Only files with these extensions are passed to the scanner.
                            var fileTypes = new List<string>();

                            fileTypes.Add(".mp3");
                            fileTypes.Add(".wav");
                            fileTypes.Add(".dsf");
                            fileTypes.Add(".flac");
                            fileTypes.Add(".dff");

                            // Everything from a previous load or scan is cleared first, so the new
                            // scan is not merged with old results.
                            LocalHiresAlbumList.Clear();
                            LocalHiresNameInitialArtistList.Clear();

                            LocalHiresSingleSongAlbumOrderList.Clear();
                            AlphabeticalSingleSongList.MusicList.Clear();
                            AlphabeticalSingleSongList.SerialNumberList.Clear();
                            AntiAlphabeticalSingleSongList.MusicList.Clear();
                            AntiAlphabeticalSingleSongList.SerialNumberList.Clear();
                            // Counters are zeroed by index, which relies on the three slots added
                            // in the constructor.
                            Number[0] = 0;
                            Number[1] = 0;
                            Number[2] = 0;

                            // Clears the navigation journal's private forward stack by reflection,
                            // so no forward navigation is available after a sync starts.
                            var jour = ReflectionHelper.GetPrivateField<System.Collections.Generic.Stack<IRegionNavigationJournalEntry>, IRegionNavigationJournal>(RegionManager.Regions["MainContentRegion"].NavigationService.Journal, "forwardStack");
                            jour.Clear();

                            // The stop flag must be false before the scan starts;
                            // CloseSyncAnimation sets it to true to end a running scan.
                            SelectSyncFolderEnable = false;
                            LoaclHiresOperation.IsScanStop = false;

                            this.SortViewVisibility = Visibility.Visible;
                            this.ScanningMaskVisibility = Visibility.Visible;
                            this.SyncArrowBdString = "正在同步音乐...";
                            this.StopSyncButtonVisibility = Visibility.Visible;


                            // The scanner fills the shared collections from a pool thread, reading
                            // SyncFolderList and the extensions given here.
                            Task.Run(() =>
                            {
                                LoaclHiresOperation.ScanMusicFiles(SyncFolderList, fileTypes, LocalHiresAlbumList, LocalHiresNameInitialArtistList, LocalHiresSingleSongAlbumOrderList, AlphabeticalSingleSongList, AntiAlphabeticalSingleSongList, Number, this.EventAggregator);
                            }
                            ).ContinueWith(t =>
                            {
                                //stop loading animation 
                                EventAggregator.GetEvent<AnimationStartEvent>().Publish(Visibility.Collapsed);

                                // The continuation runs once the scan task ends, whether it
                                // finished, threw or stopped on the flag, and it resets every
                                // scan-time indicator.
                                this.SyncAniVisibility = Visibility.Collapsed;
                                this.StopSyncButtonVisibility = Visibility.Collapsed;
                                this.ScanningMaskVisibility = Visibility.Collapsed;
                                this.SelectSyncFolderEnable = true;
                                InterruptedEnable = false;
                                this.EventAggregator.GetEvent<ShellMaskVisibilityEvent>().Publish(Visibility.Hidden);

                                // ClosePopupWindow is run on the UI thread through the dispatcher,
                                // and Invoke waits until it returns.
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    this.ClosePopupWindow();
                                });

                                // Not found: the not-found placeholder is shown and the set-folder
                                // hint hidden, and the save below is skipped.
                                if (!LoaclHiresOperation.hasLocalMusicFound)
                                {
                                    var b = new bool[2] { false, true };
                                    this.EventAggregator.GetEvent<LocalMusicStringVisibilityEvent>().Publish(b);
                                }

                                if (LoaclHiresOperation.hasLocalMusicFound)
                                {
                                    var b = new bool[2] { true, true };

                                    this.EventAggregator.GetEvent<LocalMusicStringVisibilityEvent>().Publish(b);
                                    this.SyncArrowBdString = "同步完成";
                                    // Example: if hasLocalMusicFound is true but Number[0] is 0,
                                    // the status text is overwritten with the not-found text and a
                                    // {false, true} payload follows the {true, true} one.
                                    if (Number[0] == 0)
                                    {
                                        SyncArrowBdString = "未发现音乐";
                                        var b1 = new bool[2] { false, true };
                                        this.EventAggregator.GetEvent<LocalMusicStringVisibilityEvent>().Publish(b1);
                                    }
                                    // Saved only when music was found, so an empty scan leaves the
                                    // previous cache file as it was.
                                    LoaclHiresOperation.SaveLocalHires(this.LocalHiresSyncDataBaseName, this.LocalHiresAlbumList, this.LocalHiresNameInitialArtistList, this.LocalHiresSingleSongAlbumOrderList, this.AlphabeticalSingleSongList, this.AntiAlphabeticalSingleSongList, this.Number);
                                }
                            }
                            );//Task
                            // These lines run as soon as the scan is queued, not after it ends;
                            // the continuation later sets the same values back.
                            this.SyncAniVisibility = Visibility.Visible;
                            InterruptedEnable = true;
                            var bh = new bool[2] { true, true };
                            // Hides both placeholders while scanning, even before any file has
                            // been found.
                            this.EventAggregator.GetEvent<LocalMusicStringVisibilityEvent>().Publish(bh);
                            //start loading animation
                            EventAggregator.GetEvent<AnimationStartEvent>().Publish(Visibility.Visible);
                        },
                        () =>
                        {
                            // The only condition for syncing; every change to the folder list is
                            // followed by RaiseCanExecuteChanged so this is re-evaluated.
                            if (SyncFolderList.Count > 0)
                                return true;
                            else
                                return false;
                        });
                return _syncLocalHiresCmd;
            }
        }

        /// <summary>
        /// Replaces the play list with the given album's tracks in album order and starts the first
        /// one.
        /// </summary>
        public ICommand PlayCurrentLocalHiresAlbumCommand
        {
            get
            {
                if (_playCurrentLocalHiresAlbumCommand == null)
                    _playCurrentLocalHiresAlbumCommand = new DelegateCommand<LocalHiresAlbum>(
                        album =>
                        {
                            this.PlayListSource.Clear();
                            SharedStructure.ModelBase.ViewModelBase.RandomList.Clear();

                            int i = 0;
                            // Unlike the single-song commands, album and artist are copied from
                            // each track itself.
                            foreach (var m in album.MusicList)
                            {
                                var model = new SharedStructure.ModelBase.PlayListModel
                                {
                                    album = m.album,
                                    artist = m.artist,
                                    icon = m.imageData,
                                    name = m.name,
                                    path = m.path,
                                    year = m.year,
                                    isLocal = true,
                                    musicId=++i
                                };
                                lock (LockList)
                                {
                                    this.PlayListSource.Add(model);
                                    SharedStructure.ModelBase.ViewModelBase.RandomList.Add(model);
                                }
                            }
                            // An empty album leaves both lists cleared and starts nothing.
                            if (this.PlayListSource.Count > 0)
                            {
                                Dictionary<string, object> Parameters = new Dictionary<string, object>
                                {
                                    { "path",this.PlayListSource[0].path},
                                    { "album",this.PlayListSource[0].album},
                                    { "name",this.PlayListSource[0].name},
                                    { "image",this.PlayListSource[0].icon},
                                    { "artist",this.PlayListSource[0].artist},
                                    { "year",this.PlayListSource[0].year}
                                };
                                // The first track was built with musicId 1, so this marks it as
                                // playing.
                                SharedStructure.ModelBase.ViewModelBase.NowPlayId = 1;
                                EventAggregator.GetEvent<SharedStructure.PubSubEvent.PlayLocalMusicEvent>().Publish(Parameters);
                            }


                        });
                return _playCurrentLocalHiresAlbumCommand;
            }
        }

        /// <summary>
        /// Opens the detail view for the album held in the clicked control's Content; any other
        /// content type is ignored.
        /// </summary>
        public ICommand ShowCurrentLocalHiresAlbumDetailCommand
        {
            get
            {
                if (_showCurrentLocalHiresAlbumDetailCommand == null)
                    _showCurrentLocalHiresAlbumDetailCommand = new DelegateCommand<ContentControl>(
                        l =>
                        {

                            // The type check already excludes null, so the later null test after
                            // the cast always passes.
                            if (l != null && l.Content != null && l.Content is LocalHiresAlbum)
                            {
                                var album = l.Content as LocalHiresAlbum;

                                if (album != null)
                                {
                                    NavigationParameters param = new NavigationParameters();
                                    param.Add("localHiresAlbum", album);
                                    // The detail view must read the album under the key
                                    // localHiresAlbum.
                                    RegionManager.RequestNavigate("MainContentRegion", "LocalHiresAlbumDetailView", param);
                                }
                            }
                        });
                return _showCurrentLocalHiresAlbumDetailCommand;
            }
        }

        /// <summary>
        /// Opens the artist detail view in the same way; it passes the artist under the key
        /// localHiresArtist.
        /// </summary>
        public ICommand ShowCurrentArtistDetailCommand
        {
            get
            {
                if (_showCurrentArtistDetailCommand == null)
                    _showCurrentArtistDetailCommand = new DelegateCommand<ContentControl>(
                        l =>
                        {
                            if (l != null && l.Content != null && l.Content is LocalHiresArtist)
                            {
                                var artist = l.Content as LocalHiresArtist;

                                if (artist != null)
                                {
                                    NavigationParameters param = new NavigationParameters();
                                    param.Add("localHiresArtist", artist);
                                    RegionManager.RequestNavigate("MainContentRegion", "LocalHiresArtistDetailView", param);
                                }
                            }
                        });
                return _showCurrentArtistDetailCommand;
            }
        }

        /// <summary>
        /// Closes the interrupt prompt with the content Canceled, which CloseSyncAnimation treats
        /// as "keep scanning", and hides the shell mask.
        /// </summary>
        public ICommand SyncCancelCmd
        {
            get
            {
                if (_syncCancelCmd == null)
                    _syncCancelCmd = new DelegateCommand(
                        () =>
                        {
                            this.Notification.Content = "Canceled";

                            this.ClosePopupWindow();
                            this.EventAggregator.GetEvent<ShellMaskVisibilityEvent>().Publish(Visibility.Hidden);
                        }
                        );
                return _syncCancelCmd;
            }
        }
        /// <summary>
        /// Closes the interrupt prompt with the content Interrupted, which makes CloseSyncAnimation
        /// stop the scan.
        /// </summary>
        public ICommand SyncInterruptCmd
        {
            get
            {
                if (_syncInterruptCmd == null)
                    _syncInterruptCmd = new DelegateCommand(
                        () =>
                        {
                            this.Notification.Content = "Interrupted";
                            this.ClosePopupWindow();
                            this.EventAggregator.GetEvent<ShellMaskVisibilityEvent>().Publish(Visibility.Hidden);
                        }
                        );
                return _syncInterruptCmd;
            }
        }

        /// <summary>
        /// Callback of the interrupt prompt; it reads Content from the notification the request
        /// returns, and only the exact text Interrupted acts.
        /// </summary>
        private void CloseSyncAnimation(INotification notify)
        {
            if (notify.Content.ToString() == "Interrupted")
            {
                // The scanner is expected to check this flag; the UI is reset at once, without
                // waiting for the sync continuation, which later runs its own reset.
                LoaclHiresOperation.IsScanStop = true;
                this.SyncAniVisibility = Visibility.Collapsed;
                this.StopSyncButtonVisibility = Visibility.Collapsed;
                this.ScanningMaskVisibility = Visibility.Collapsed;
                //stop loading animation
                EventAggregator.GetEvent<AnimationStartEvent>().Publish(Visibility.Collapsed);
            }
        }
        /// <summary>
        /// Public property that serves as the lazy store for SyncInterruptRequestCmd; the setter is
        /// private, so only this class assigns it.
        /// </summary>
        public ICommand _syncInterruptRequestCmd { get; private set; }
        /// <summary>
        /// Same steps as ScanningMaskMouseLeftButtonDownCommand, for a separate stop button.
        /// </summary>
        public ICommand SyncInterruptRequestCmd
        {
            get
            {
                if (_syncInterruptRequestCmd == null)
                    _syncInterruptRequestCmd = new DelegateCommand(
                        () =>
                        {
                            this.Title = "温馨提示";
                            this.Content = "SyncInterruptRequest";
                            this.EventAggregator.GetEvent<ShellMaskVisibilityEvent>().Publish(Visibility.Visible);
                            SyncInterruptNotificationRequest.Raise(this, CloseSyncAnimation);
                        }
                        );
                return _syncInterruptRequestCmd;
            }
        }

        /// <summary>
        /// True between queuing a scan and running its continuation.
        /// </summary>
        public bool InterruptedEnable
        {
            get
            {
                return _interruptedEnable;
            }
            set
            {
                base.SetProperty(ref this._interruptedEnable, value, "InterruptedEnable");
            }
        }

        /// <summary>
        /// Folders that a sync scans; the can-execute test of the sync command reads its count.
        /// </summary>
        public ObservableCollection<string> SyncFolderList
        {
            get
            {
                return _syncFolderList;
            }
            set
            {
                base.SetProperty(ref this._syncFolderList, value, "SyncFolderList");
                // Replacing the whole list re-queries the sync command; edits made in place call
                // RaiseCanExecuteChanged themselves.
                SyncLocalHiresCmd.RaiseCanExecuteChanged();
            }
        }



        public ObservableCollection<MusicMeta> MusicMetaList
        {
            get
            {
                return _musicMetaList;
            }
            set
            {
                base.SetProperty(ref this._musicMetaList, value, "MusicMetaList");
            }
        }
        /// <summary>
        /// Compares a folder path against the sync list without regard to case. Item2 codes: 0
        /// means an equal entry exists. 1 means an existing entry lies inside the new folder; that
        /// entry is replaced in place by the new path. -1 means the new path lies inside an
        /// existing entry. -2 means there was no match, and only then is Item1 false. Returns null
        /// for a null or blank item or a null list.
        /// </summary>
        private Tuple<bool, int, string, string> HasContain(string item, ObservableCollection<string> list)
        {
            Tuple<bool, int, string, string> t = null;
            if (item == null || item.Trim() == string.Empty || list == null)
                return t;
            // Entries are checked in list order and the first relation found decides the result,
            // so later entries are never compared.
            for (int i = 0; i < list.Count; i++)
            {
                // An entry of the same length can only be an exact match; an equal-length entry
                // that differs gives no result and the loop goes on.
                if (list[i].Length == item.Length)
                {
                    if (list[i].ToLower() == item.ToLower())
                    {
                        t = new Tuple<bool, int, string, string>(true, 0, item, list[i]);
                        return t;
                    }
                }
                else if (list[i].Length > item.Length)
                {
                    // The prefix must end at a folder boundary. Example: for a new path "D:\Mus",
                    // the entry "D:\Mus\Jazz" is contained and replaced, but "D:\Music" is not.
                    if (list[i].ToLower().StartsWith(item.ToLower().TrimEnd('\\') + "\\"))
                    {
                        t = new Tuple<bool, int, string, string>(true, 1, item, list[i]);
                        // Remove then Insert at the same index keeps the folder's position; only
                        // this first contained entry is replaced.
                        list.Remove(list[i]);
                        list.Insert(i, item);
                        return t;
                    }
                }
                else if (list[i].Length < item.Length)
                {
                    // Example: with entry D:\Music and new path D:\Music\Jazz, the new path starts
                    // with D:\Music\ and the result is -1.
                    if (item.ToLower().StartsWith(list[i].ToLower().TrimEnd('\\') + "\\"))
                    {
                        t = new Tuple<bool, int, string, string>(true, -1, item, list[i]);
                        return t;
                    }
                }
            }
            // Reached only when no entry matched in any of the three ways.
            t = new Tuple<bool, int, string, string>(false, -2, item, string.Empty);
            return t;
        }


        /// <summary>
        /// Lets the user pick a folder and adds it to the sync list according to how it relates to
        /// the folders already listed.
        /// </summary>
        public ICommand OpenFolderBrowserCmd
        {
            get
            {
                if (_openFolderBrowserCmd == null)
                    _openFolderBrowserCmd = new DelegateCommand<string>(
                        (p) =>
                        {
                            // A WinForms folder dialog is used; creating new folders from it is
                            // disabled.
                            System.Windows.Forms.FolderBrowserDialog fb = new System.Windows.Forms.FolderBrowserDialog();
                            fb.ShowNewFolderButton = false;
                            System.Windows.Forms.DialogResult r = fb.ShowDialog();
                            // Only Cancel returns early; any other result goes on to read
                            // SelectedPath.
                            if (r == System.Windows.Forms.DialogResult.Cancel)
                            {
                                fb.Dispose();
                                return;
                            }
                            // Any exception from here on ends the command without a message and
                            // without adding anything.
                            try
                            {
                                // Trimmed, so a path that differs only by surrounding spaces is
                                // compared and stored in its trimmed form.
                                string Path = fb.SelectedPath.Trim();
                                fb.Dispose();
                                // A path that does not exist is dropped without a message.
                                if (System.IO.Directory.Exists(Path))
                                {
                                    var item = HasContain(Path, this.SyncFolderList);
                                    // Codes 0, 1 and -1 each show a message; HasContain has
                                    // already replaced the entry in place for code 1.
                                    if (item.Item2 == 0)
                                    {
                                        System.Windows.MessageBox.Show("目录已经存在,不能添加!");
                                    }
                                    if (item.Item2 == 1)
                                    {
                                        System.Windows.MessageBox.Show(item.Item3 + "包含" + item.Item4 + ",所以进行替换!");
                                    }
                                    if (item.Item2 == -1)
                                    {
                                        System.Windows.MessageBox.Show(item.Item4 + "已经包含" + item.Item3 + ",不能添加!");
                                    }
                                    // Only code -2 has Item1 false, so a folder is added only when
                                    // it is unrelated to every listed folder.
                                    if (!item.Item1)
                                    {
                                        this.SyncFolderList.Add(Path);
                                        SyncLocalHiresCmd.RaiseCanExecuteChanged();
                                    }


                                }
                            }
                            catch (Exception)
                            {
                                return;
                            }


                        }
                        );
                return _openFolderBrowserCmd;
            }
        }

        /// <summary>
        /// Removes the given folder; a path that is not listed leaves the list as it is.
        /// </summary>
        public ICommand RemoveSyncFolderCmd
        {
            get
            {
                if (_removeSyncFolderCmd == null)
                    _removeSyncFolderCmd = new DelegateCommand<string>(
                        (p) =>
                        {
                            // Removing the last folder makes the sync command unavailable once it
                            // is re-queried.
                            this.SyncFolderList.Remove(p);
                            SyncLocalHiresCmd.RaiseCanExecuteChanged();
                        }
                        );
                return _removeSyncFolderCmd;
            }
        }


        public Visibility SyncFolderSelectorVisibility
        {
            get
            {
                return _syncFolderSelectorVisibility;
            }
            set
            {
                base.SetProperty(ref this._syncFolderSelectorVisibility, value, "SyncFolderSelectorVisibility");
            }
        }

        /// <summary>
        /// Cleared by the sync command and set back by its continuation.
        /// </summary>
        public bool SelectSyncFolderEnable
        {
            get
            {
                return _selectSyncFolderEnable;
            }
            set
            {
                base.SetProperty(ref this._selectSyncFolderEnable, value, "SelectSyncFolderEnable");
            }
        }


        /// <summary>
        /// Shows the folder selector in place of the sort view.
        /// </summary>
        public ICommand OpenFolderSelectorCmd
        {
            get
            {
                if (_openFolderSelectorCmd == null)
                    _openFolderSelectorCmd = new DelegateCommand<string>(
                        (p) =>
                        {
                            this.SyncFolderSelectorVisibility = Visibility.Visible;
                            this.SortViewVisibility = Visibility.Collapsed;

                        }
                        );
                return _openFolderSelectorCmd;
            }
        }

        /// <summary>
        /// Hides the folder selector and brings the sort view back.
        /// </summary>
        public ICommand CloseFolderSelectorCmd
        {
            get
            {
                if (_closeFolderSelectorCmd == null)
                    _closeFolderSelectorCmd = new DelegateCommand<string>(
                        (p) =>
                        {
                            this.SyncFolderSelectorVisibility = Visibility.Collapsed;
                            this.SortViewVisibility = Visibility.Visible;

                        }
                        );
                return _closeFolderSelectorCmd;
            }
        }
        #endregion
    }
}
