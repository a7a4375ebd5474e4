/*
 * Backs an artist's detail page. OnNavigatedTo takes the artist from the "localHiresArtist"
 * navigation parameter, and the commands act on the albums shown for it. One command navigates
 * MainContentRegion to LocalHiresAlbumDetailView, passing the clicked album under
 * "localHiresAlbum", the key LocalHiresAlbumDetailViewModel reads. The other replaces
 * PlayListSource and RandomList with an album's tracks, numbered from 1, and publishes the first
 * track as a PlayLocalMusicEvent. It then sets NowPlayId to 1 and calls ShowCurrentPlay.
 */
using static MainContent.Utils.LocalHiresOperation;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using System.Windows.Controls;
using System.Windows.Input;

namespace MainContent.ViewModel.LocalHires
{
    public class LocalHiresArtistDetailViewModel : ViewModelBase
    {
        private LocalHiresArtist _localHiresCurrentArtistList;
        public LocalHiresArtistDetailViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
        }

        public LocalHiresArtist LocalHiresCurrentArtistList
        {
            get { return _localHiresCurrentArtistList; }
            set { SetProperty(ref _localHiresCurrentArtistList, value); }
        }

        public ICommand _showCurrentArtistAlbumDetailCommand { get; private set; }

        public ICommand ShowCurrentArtistAlbumDetailCommand
        {
            get
            {
                // The parameter is the clicked item's ContentControl. Nothing happens unless its
                // Content is a LocalHiresAlbum, so clicks on other content are ignored.
                return _showCurrentArtistAlbumDetailCommand ?? (_showCurrentArtistAlbumDetailCommand = new DelegateCommand<ContentControl>(l =>
                {
                    if (l != null && l.Content != null && l.Content is LocalHiresAlbum)
                    {
                        var localHiresAlbum = l.Content as LocalHiresAlbum;
                        if (localHiresAlbum != null)
                        {
                            NavigationParameters parameters = new NavigationParameters();
                            parameters.Add("localHiresAlbum", localHiresAlbum);
                            RegionManager.RequestNavigate("MainContentRegion", "LocalHiresAlbumDetailView", parameters);
                        }
                    }

                }));
            }
        }


        public ICommand _playCurrentLocalHiresAlbumCommand { get; private set; }

        public ICommand PlayCurrentLocalHiresAlbumCommand
        {
            get
            {
                // Unlike the album page's command, this one takes the album as the command
                // parameter rather than from a stored property, so one artist page can play any of
                // its albums.
                return _playCurrentLocalHiresAlbumCommand ?? (_playCurrentLocalHiresAlbumCommand = new DelegateCommand<LocalHiresAlbum>(album =>
                {
                    PlayListSource.Clear();
                    RandomList.Clear();
                    int num = 0;
                    // Entries get musicId 1, 2, 3 and so on in MusicList order, which is why
                    // NowPlayId 1 below means the first track.
                    foreach (var item in album.MusicList)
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
                        var localMusic = new System.Collections.Generic.Dictionary<string, object>()
                    {
                        {"path",PlayListSource[0].path  },
                        {"album",PlayListSource[0].album  },
                        {"name",PlayListSource[0].name  },
                        {"image",PlayListSource[0].icon  },
                        {"artist",PlayListSource[0].artist  },
                        {"year",PlayListSource[0].year  }
                    };
                        NowPlayId = 1;
                        EventAggregator.GetEvent<PlayLocalMusicEvent>().Publish(localMusic);
                    }
                    ShowCurrentPlay();
                }));
            }
        }


        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            var result = navigationContext.Parameters["localHiresArtist"] as LocalHiresArtist;
            // A missing or wrongly typed parameter leaves the previously shown artist in place
            // rather than clearing it, unlike the album page, which assigns null.
            if (result != null)
            {
                LocalHiresCurrentArtistList = result;
            }
        }
    }
}
