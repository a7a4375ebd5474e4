/*
 * Shows a recommended song list passed in by navigation and lets the user open a per-song context
 * menu, follow or unfollow a song, or replace the play queue with the whole list. The list arrives
 * as the "source" navigation parameter and is bound as it is, and its first item's icon becomes
 * the page icon. The commands work on state shared through the base class. MusicIdList names the
 * song the context menu targets, and PlayListSource and RandomList form the play queue, which is
 * filled under LockList and started by publishing a PlayEvent with a music id.
 */
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure.CommonData;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MainContent.ViewModel.Home
{
    public class RecommendedSingleMoreViewModel : ViewModelBase
    {
        #region fileds
        /// <summary>
        /// Holds the page icon, taken from the first song when the list is not empty; with an empty
        /// list it keeps its previous value.
        /// </summary>
        private string _icon;
        private ObservableCollection<RecommendedMusicItemsItem> _musicListSource;
        private ICommand _showContextMenuCommand;
        private ICommand _collectionCommand;
        private ICommand _playAllCommand;
        #endregion fileds

        #region properties

        public string Icon
        {
            get { return _icon; }
            set { SetProperty(ref _icon, value); }
        }

        public ObservableCollection<RecommendedMusicItemsItem> MusicListSource
        {
            get { return _musicListSource; }
            set { SetProperty(ref _musicListSource, value); }
        }

        public ICommand ShowContextMenuCommand
        {
            get
            {
                if (_showContextMenuCommand == null)
                {
                    // The parameter is the row's button. The row's popup is found by searching the
                    // Grid that holds the button's StackPanel, and the first Popup found is used.
                    _showContextMenuCommand = new DelegateCommand<Button>((btn) =>
                    {
                        // Any exception in the lookup or the indexing is swallowed; if it happens
                        // after the clear, MusicIdList stays empty.
                        try
                        {
                            MusicIdList.Clear();  //默认要将音乐ID 列表清空

                            if (btn.Parent is StackPanel stackPanel)
                            {
                                var popups = Utilities.UiTreeHelper.UiTreeHelper.FindVisualChild<Popup>(stackPanel.Parent as Grid);
                                // Closing before opening makes the popup open again even when it
                                // was already open.
                                popups[0].IsOpen = false;
                                popups[0].IsOpen = true;
                            }

                            // Only the clicked song's id ends up in MusicIdList, so menu actions
                            // apply to that one song; a DataContext of another type leaves the
                            // list empty.
                            if (btn.DataContext is RecommendedMusicItemsItem recommendedMusicItem)
                            {
                                MusicIdList.Add(recommendedMusicItem.musicId);
                            }

                        }
                        catch (Exception)
                        {

                        }
                    });
                }
                return _showContextMenuCommand;
            }
        }

        public ICommand CollectionCommand
        {
            get
            {
                if (_collectionCommand == null)
                {
                    _collectionCommand = new DelegateCommand<object>((item) =>
                    {
                        // Acts only on a recommended-song item with a non-empty isfollow. The
                        // exact text "false" sends a follow request (isFollow 1), and any other
                        // value sends an unfollow request (isFollow 0).
                        if (item is RecommendedMusicItemsItem recommended && !string.IsNullOrEmpty(recommended.isfollow))
                        {
                            if (recommended.isfollow == "false")
                            {
                                HttpFactory.MusicFollow(new MusicFollowRequest()
                                {
                                    header = new Header() { sonySelectId = Sessions.userInfo.sonySelectId },
                                    content = new MusicFollowRequestContent()
                                    {
                                        isFollow = 1,
                                        musicId = recommended.musicId
                                    }
                                }).ContinueWith((res) =>
                                {
                                    // Success means result.code equals "1". A null reply or a null
                                    // result fails the comparison through the null-conditional
                                    // operators and shows the failure tip, and only on success is
                                    // the item's isfollow flipped to "true".
                                    if (res.Result?.result?.code == "1")
                                    {
                                        recommended.isfollow = "true";
                                        ShowTipBox("添加收藏成功!");
                                    }
                                    else
                                    {
                                        ShowTipBox("收藏失败!");
                                    }
                                });
                            }
                            else
                            {
                                HttpFactory.MusicFollow(new MusicFollowRequest()
                                {
                                    header = new Header() { sonySelectId = Sessions.userInfo.sonySelectId },
                                    content = new MusicFollowRequestContent()
                                    {
                                        isFollow = 0,
                                        musicId = recommended.musicId
                                    }
                                }).ContinueWith((res) =>
                                {
                                    // Mirrors the follow branch: on code "1" the flag returns to
                                    // "false", so the next call sends a follow request again.
                                    if (res.Result?.result?.code == "1")
                                    {
                                        recommended.isfollow = "false";
                                        ShowTipBox("取消收藏成功!");

                                    }
                                    else
                                    {
                                        ShowTipBox("取消收藏失败!");
                                    }
                                });
                            }
                        }
                    });
                }
                return _collectionCommand;
            }
        }

        public ICommand PlayAllCommand
        {
            get
            {
                if (_playAllCommand == null)
                {
                    _playAllCommand = new DelegateCommand(() =>
                    {
                        // An empty list leaves the current play queue untouched rather than
                        // clearing it.
                        if (MusicListSource.Count == 0)
                        {
                            return;
                        }

                        // Replaces the whole queue. Both lists are cleared, then each song is
                        // copied into a new PlayListModel and added to both in list order, so
                        // PlayListSource and RandomList hold the same objects.
                        PlayListSource.Clear();
                        RandomList.Clear();

                        foreach (var recommended in MusicListSource)
                        {
                            PlayListModel playListModel = new PlayListModel()
                            {
                                artist = recommended.artist,
                                icon = recommended.icon,
                                isfollow = recommended.isfollow,
                                musicId = recommended.musicId,
                                name = recommended.name,
                            };
                            // Each add takes LockList, so the two lists change together with
                            // respect to other code that holds the same lock.
                            lock (LockList)
                            {
                                PlayListSource.Add(playListModel);
                                RandomList.Add(playListModel);
                            }
                        }
                        // The list is not empty here, so the first song exists.
                        EventAggregator.GetEvent<PlayEvent>().Publish(MusicListSource[0].musicId);
                    });
                }
                return _playAllCommand;
            }
        }
        #endregion properties

        #region constructor
        public RecommendedSingleMoreViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
        }
        #endregion constructor

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Expects a RecommendedMusic under the "source" key. Its items collection itself
            // becomes MusicListSource, so PlayAllCommand reads the same collection the view shows.
            MusicListSource = ((RecommendedMusic)navigationContext.Parameters["source"]).items;
            if (MusicListSource.Count > 0)
            {
                Icon = MusicListSource[0].icon;
            }
        }

    }
}
