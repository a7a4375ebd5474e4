/*
 * Shows the tracks of one of the user's own playlists, handed over as a UserPlayListItem under
 * "mySongMenuDetail". Arrival stores that playlist, clears the track list and requests its
 * details, filling the list only on code "1" with a non-null list. Deleting a track and toggling
 * its collection state each call the server first and change local state only on success. Both
 * need MySongMenuDetail or the signed-in session, so they assume OnNavigatedTo has already run
 * with a playlist.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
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

namespace MainContent.ViewModel.MySongMenu
{
    /// <summary>
    /// 我的歌单详情: the tracks of one of the user's own playlists, opened from the left
    /// navigation with the playlist under "mySongMenuDetail". Playing a track (the base's
    /// PlayMusicCommand) or all of them makes this list the queue through PlayMusicListViewModel.
    /// </summary>
    public class MySongMenuViewModel : ViewModelBase
    {
        public MySongMenuViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {

        }

        /// <summary>
        /// The playlist chosen in navigation; its playlistId is used by DeleteTrackCommand.
        /// </summary>
        private UserPlayListItem _mySongMenuDetail;
        public UserPlayListItem MySongMenuDetail
        {
            get { return _mySongMenuDetail; }
            set { SetProperty(ref _mySongMenuDetail, value); }
        }

        /// <summary>
        /// Tracks of that playlist; reset on each arrival and replaced when the detail request
        /// succeeds.
        /// </summary>
        private ObservableCollection<UserPlaylistDetailItem> _mySongMenuItemList = new ObservableCollection<UserPlaylistDetailItem>();
        public ObservableCollection<UserPlaylistDetailItem> MySongMenuItemList
        {
            get { return _mySongMenuItemList; }
            set { SetProperty(ref _mySongMenuItemList, value); }
        }

        private ICommand _playAllCommand;
        /// <summary>
        /// 全部播放
        /// </summary>
        public ICommand PlayAllCommand => _playAllCommand ?? (_playAllCommand = new DelegateCommand(() =>
            {
                // No tracks means no event is published at all.
                if (MySongMenuItemList.Count == 0)
                {
                    return;
                }
                // The view model itself is the payload, so subscribers read the tracks from it;
                // this is published before the play request so the queue is set when the first
                // track starts.
                EventAggregator.GetEvent<AddToPlayListEvent>().Publish(this);
                EventAggregator.GetEvent<PlayEvent>().Publish(MySongMenuItemList[0].musicId);
            }));

        private ICommand _deleteTrackCommand;
        /// <summary>
        /// 从歌单中删除
        /// </summary>
        public ICommand DeleteTrackCommand => _deleteTrackCommand ?? (_deleteTrackCommand = new DelegateCommand<UserPlaylistDetailItem>(item =>
            {
                // Removes the track from this playlist on the server; playlistId comes from
                // MySongMenuDetail, so navigation must have set it.
                HttpFactory.DeleteUserTrack(new DeleteUserTrackRequest()
                {
                    header = new Header() { sonySelectId = Sessions.userInfo.sonySelectId },
                    content = new DeleteUserTrackRequestRequestContent()
                    {
                        musicId = item.musicId,
                        playlistId = MySongMenuDetail.playlistId
                    }
                }).ContinueWith(res =>
                {
                    if (res.Result.result.code == "1")
                    {
                        // Removal is marshalled to the UI thread because the continuation may run
                        // elsewhere; the tip box call is not.
                        Application.Current.Dispatcher.Invoke(() => MySongMenuItemList.Remove(item));
                        ShowTipBox("删除成功");
                    }
                    else
                    {
                        // On failure the server's own msg is shown as the tip.
                        ShowTipBox(res.Result.result.msg);
                    }
                });
            }));

        private ICommand _collectionCommand;
        /// <summary>
        /// 收藏 or 取消收藏 a track; its heart follows isfollow ("true" or "false").
        /// </summary>
        public ICommand CollectionCommand => _collectionCommand ?? (_collectionCommand = new DelegateCommand<UserPlaylistDetailItem>(item =>
            {
                // Only "true", compared without case, counts as followed, so "TRUE" gives follow
                // false (unfollow) while "false", null or any other value gives follow true
                // (follow).
                bool follow = !string.Equals(item.isfollow, "true", StringComparison.OrdinalIgnoreCase);
                HttpFactory.MusicFollow(new MusicFollowRequest()
                {
                    header = new Header() { sonySelectId = Sessions.userInfo.sonySelectId },
                    content = new MusicFollowRequestContent()
                    {
                        isFollow = follow ? 1 : 0,
                        musicId = item.musicId
                    }
                }).ContinueWith(res =>
                {
                    if (res.Result.result.code == "1")
                    {
                        // isfollow changes only after code "1", so a failed call leaves the item
                        // as it was.
                        item.isfollow = follow ? "true" : "false";
                        ShowTipBox(follow ? "添加收藏成功!" : "取消收藏成功!");
                    }
                    else
                    {
                        ShowTipBox(follow ? "收藏失败!" : "取消收藏失败!");
                    }
                });
            }));

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The as-cast yields null for a missing or wrongly typed parameter, and then nothing
            // on the page changes.
            var detail = navigationContext.Parameters["mySongMenuDetail"] as UserPlayListItem;
            if (detail == null)
            {
                return;
            }
            MySongMenuDetail = detail;
            // Cleared before the request so the previous playlist's tracks are not shown while
            // this one loads.
            MySongMenuItemList = new ObservableCollection<UserPlaylistDetailItem>();
            HttpFactory.GetUserPlayListDetail(new UserPlaylistDetailRequest()
            {
                header = new Header() { sonySelectId = Sessions.userInfo.sonySelectId },
                content = new UserPlaylistDetailRequestContent() { playlistId = detail.playlistId }
            }).ContinueWith(res =>
            {
                // A successful reply with a null list leaves the empty collection in place.
                if (res.Result.result.code == "1" && res.Result.content.list != null)
                {
                    MySongMenuItemList = res.Result.content.list;
                }
            });
        }
    }
}
