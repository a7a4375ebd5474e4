/*
 * Backs the detail page of one local hi-res album. OnNavigatedTo takes the album from the
 * "localHiresAlbum" navigation parameter and stores it in LocalAlbum, which the play commands
 * read. A double-clicked track is only published as a PlayLocalMusicEvent. The two play commands
 * first rebuild PlayListSource and RandomList from the album's MusicList, numbering entries from
 * 1. They then set NowPlayId to the chosen entry, publish the event and call ShowCurrentPlay.
 * BigImageVisible separately toggles an enlarged cover image.
 */
using static MainContent.Utils.LocalHiresOperation;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MainContent.ViewModel.LocalHires
{
    public class LocalHiresAlbumDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Set by OnNavigatedTo, which assigns null when the parameter is missing or is not a
        /// LocalHiresAlbum.
        /// </summary>
        private LocalHiresAlbum _localAlbum;
        public LocalHiresAlbumDetailViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
        }

        public LocalHiresAlbum LocalAlbum
        {
            get { return _localAlbum; }
            set { SetProperty(ref _localAlbum, value); }
        }

        /// <summary>
        /// Starts collapsed and is reset to collapsed on every navigation, so an enlarged cover
        /// never carries over from the previously shown album.
        /// </summary>
        private Visibility _bigImageVisible = Visibility.Collapsed;

        public Visibility BigImageVisible
        {
            get { return _bigImageVisible; }
            set { SetProperty(ref _bigImageVisible, value); }
        }


        private ICommand _showBigImageCommand;

        public ICommand ShowBigImageCommand
        {
            get
            {
                // The command parameter decides visibility: an Image shows the large view, and
                // anything else, including null, hides it.
                return _showBigImageCommand ?? (_showBigImageCommand = new DelegateCommand<object>(control =>
                {
                    if (control is Image)
                    {
                        BigImageVisible = Visibility.Visible;
                    }
                    else
                    {
                        BigImageVisible = Visibility.Collapsed;
                    }
                }));
            }
        }


        private string _albumName = string.Empty;

        public string AlbumName
        {
            get { return _albumName; }
            set { SetProperty(ref _albumName, value); }
        }

        private string _artistName = string.Empty;

        public string ArtistName
        {
            get { return _artistName; }
            set { SetProperty(ref _artistName, value); }
        }

        private string _bitRate = string.Empty;

        public string BitRate
        {
            get { return _bitRate; }
            set { SetProperty(ref _bitRate, value); }
        }

        private BitmapImage _albumCoverImage;

        public BitmapImage AlbumCoverImage
        {
            get { return _albumCoverImage; }
            set { SetProperty(ref _albumCoverImage, value); }
        }

        private ICommand _gridDoubleClickCommand;

        public ICommand GridDoubleClickCommand
        {
            get
            {
                // Plays one track without touching the play queue or NowPlayId, using the same
                // dictionary keys as the other play commands.
                return _gridDoubleClickCommand ?? (_gridDoubleClickCommand = new DelegateCommand<MusicMeta>(item =>
                {
                    var localMusic = new System.Collections.Generic.Dictionary<string, object>()
                    {
                        {"path",item.path  },
                        {"album",item.album  },
                        {"name",item.name  },
                        {"image",item.imageData  },
                        {"artist",item.artist  },
                        {"year",item.year  }
                    };
                    //播放
                    EventAggregator.GetEvent<PlayLocalMusicEvent>().Publish(localMusic);
                }));
            }
        }

        private ICommand _playCurrentSongCommand { get; set; }

        public ICommand PlayCurrentSongCommand
        {
            get
            {
                return _playCurrentSongCommand ?? (_playCurrentSongCommand = new DelegateCommand<MusicMeta>(p =>
                {
                    // The queue is rebuilt from scratch, so whatever was queued before is replaced
                    // by this album's tracks in MusicList order.
                    PlayListSource.Clear();
                    RandomList.Clear();
                    int num = 0;
                    foreach (var item in LocalAlbum.MusicList)
                    {
                        // musicId is 1-based and follows list order: for a three-track album the
                        // entries get ids 1, 2 and 3.
                        PlayListModel playListModel = new PlayListModel()
                        {
                            album = item.album,
                            artist = item.artist,
                            icon = item.imageData,
                            name = item.name,
                            path = item.path,
                            year = item.year,
                            isLocal = true,
                            musicId = ++num
                        };

                        // The chosen track is matched by name, not path. If two tracks share a
                        // name, the later one's id wins because the loop keeps overwriting. If
                        // none matches, NowPlayId keeps its previous value.
                        if (playListModel.name == p.name)
                        {
                            NowPlayId = num;
                        }

                        // Both adds happen under LockList, so the same PlayListModel instance ends
                        // up in PlayListSource and in RandomList.
                        lock (LockList)
                        {
                            PlayListSource.Add(playListModel);
                            RandomList.Add(playListModel);
                        }
                    }
                    // Published only after the queue is built, so NowPlayId already points at the
                    // entry for p when the event goes out.
                    var localMusic = new System.Collections.Generic.Dictionary<string, object>()
                    {
                        {"path",p.path  },
                        {"album",p.album  },
                        {"name",p.name  },
                        {"image",p.imageData  },
                        {"artist",p.artist  },
                        {"year",p.year  }
                    };
                    //播放
                    EventAggregator.GetEvent<PlayLocalMusicEvent>().Publish(localMusic);
                    ShowCurrentPlay();
                }));
            }
        }


        /// <summary>
        /// 播放当前专辑的歌曲
        /// </summary>
        public ICommand _playCurrentLocalHiresAlbumCommand { get; private set; }

        /// <summary>
        /// Queues the whole album and starts at its first track. When MusicList is empty nothing is
        /// published, but ShowCurrentPlay still runs.
        /// </summary>
        public ICommand PlayCurrentLocalHiresAlbumCommand =>
            _playCurrentLocalHiresAlbumCommand ?? (_playCurrentLocalHiresAlbumCommand = new DelegateCommand(() =>
            {
                PlayListSource.Clear();
                RandomList.Clear();
                int num = 0;
                foreach (var item in LocalAlbum.MusicList)
                {
                    PlayListModel playListModel = new PlayListModel()
                    {
                        album = item.album,
                        artist = item.artist,
                        icon = item.imageData,
                        name = item.name,
                        path = item.path,
                        year = item.year,
                        isLocal = true,
                        musicId = ++num
                    };
                    lock (LockList)
                    {
                        PlayListSource.Add(playListModel);
                        RandomList.Add(playListModel);
                    }
                }
                //播放
                if (PlayListSource.Count > 0)
                {
                    // Fields come from the first queued PlayListModel. Its icon holds the track's
                    // imageData, so the payload has the same shape as the per-track commands send.
                    var localMusic = new System.Collections.Generic.Dictionary<string, object>()
                    {
                        {"path",PlayListSource[0].path  },
                        {"album",PlayListSource[0].album  },
                        {"name",PlayListSource[0].name  },
                        {"image",PlayListSource[0].icon  },
                        {"artist",PlayListSource[0].artist  },
                        {"year",PlayListSource[0].year  }
                    };
                    // Matches the musicId 1 that ++num gave the first entry.
                    NowPlayId = 1;
                    EventAggregator.GetEvent<PlayLocalMusicEvent>().Publish(localMusic);
                }
                ShowCurrentPlay();
            }));

        /// <summary>
        /// Receives the album that LocalHiresArtistDetailViewModel passes under "localHiresAlbum"
        /// when it navigates here.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            BigImageVisible = Visibility.Collapsed;
            var result = navigationContext.Parameters["localHiresAlbum"] as LocalHiresAlbum;
            LocalAlbum = result;
        }
    }
}
