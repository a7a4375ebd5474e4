/*
 * Lists the songs recorded in the local RecentlyPlay SQLite table, newest first. The user can play
 * one song, play them all, follow or unfollow a song, open a per-song context menu, or switch to
 * the batch-management page. Every navigation to the page clears the bound collection and refills
 * it from the table. Playback uses the play queue shared through the base class: PlayListSource
 * and RandomList change under LockList, and a PlayEvent carrying a music id starts playback.
 * Follow changes go to the server first and are written to the item and the table only after a
 * successful reply.
 */
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using MainContent.View.LatestPlay;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure.CommonData;
using SharedStructure.ModelBase;
using SharedStructure.Models;
using SharedStructure.PubSubEvent;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MainContent.ViewModel.LatestPlay
{
    /// <summary>
    /// 我的最近播放列表ViewModel
    /// </summary>
    public class LatestPlayViewModel : ViewModelBase
    {
        #region fields
        private ICommand _latestPlayCommand;
        /// <summary>
        /// OnNavigatedTo clears and refills this instance rather than replacing it, so the
        /// collection handed to the batch page is the one this page keeps updating.
        /// </summary>
        private ObservableCollection<LatestPlaySingleSong> _latestPlayList = new ObservableCollection<LatestPlaySingleSong>();
        private ICommand _collectionCommand;
        private ICommand _showContextMenuCommand;

        #endregion fields

        #region constructor
        public LatestPlayViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        { }
        #endregion constructor

        #region properties

        public ObservableCollection<LatestPlaySingleSong> LatestPlayList
        {
            get { return _latestPlayList; }
            set { SetProperty(ref this._latestPlayList, value); }
        }

        /// <summary>
        /// 打开批量管理窗口
        /// </summary>
        private ICommand _openBatchManagementCmd { get; set; }
        /// <summary>
        /// 打开批量管理窗口
        /// </summary>
        public ICommand OpenBatchManagementCmd
        {
            get
            {
                if (_openBatchManagementCmd == null)
                {
                    _openBatchManagementCmd = new DelegateCommand(() =>
                    {
                        // Passes the current list under "latestPlayList", the key
                        // LatestPlayBatchManagementViewModel reads. It navigates only when the
                        // journal's current entry is not already the batch view, so a click while
                        // on that view does nothing.
                        var journal = RegionManager.Regions["MainContentRegion"].NavigationService.Journal;
                        var p = new NavigationParameters();
                        p.Add("latestPlayList", LatestPlayList);
                        if (journal.CurrentEntry.Uri.ToString() != nameof(LatestPlayBatchManagementView))
                        {
                            RegionManager.RequestNavigate("MainContentRegion", nameof(LatestPlayBatchManagementView), p);
                        }
                    });
                }
                return _openBatchManagementCmd;
            }
        }

        public ICommand LatestPlayCommand
        {
            get
            {
                if (_latestPlayCommand == null)
                {
                    _latestPlayCommand = new DelegateCommand<LatestPlaySingleSong>((item) =>
                    {
                        // Maps a recent-play row to a queue entry, with the row's isFree value
                        // becoming isFreeTrail. Example: if a song with musicId 42 is already
                        // queued, only PlayEvent(42) is published; otherwise the entry is appended
                        // to both lists under LockList and then PlayEvent(42) is published.
                        PlayListModel playListModel = new PlayListModel()
                        {
                            album = item.albumName,
                            artist = item.artist,
                            icon = item.icon,
                            musicId = item.musicId,
                            name = item.name,
                            isFreeTrail = item.isFree,
                            rights = item.rights
                        };

                        // A song already in the play list is not added again, only played.
                        foreach (var mItem in PlayListSource)
                        {
                            if (mItem.musicId == playListModel.musicId)
                            {
                                EventAggregator.GetEvent<PlayEvent>().Publish(item.musicId);
                                return;
                            }
                        }

                        lock (LockList)
                        {
                            PlayListSource.Add(playListModel);
                            RandomList.Add(playListModel);
                        }
                        EventAggregator.GetEvent<PlayEvent>().Publish(item.musicId);
                    });
                }
                return _latestPlayCommand;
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
                         // One variable serves both continuations, and each branch assigns its own
                         // UPDATE statement before running it.
                         string sqlCmd = "";
                         if (item is LatestPlaySingleSong latestPlayItem && !string.IsNullOrEmpty(latestPlayItem.isfollow))
                         {
                             // Acts only on a recent-play row with a non-empty isfollow.
                             // Convert.ToBoolean parses that text, so "false" sends a follow
                             // request (isFollow 1) and "true" sends an unfollow request (isFollow
                             // 0).
                             if (Convert.ToBoolean(latestPlayItem.isfollow) == false)
                             {
                                 HttpFactory.MusicFollow(new MusicFollowRequest()
                                 {
                                     header = new Header() { sonySelectId = Sessions.userInfo.sonySelectId },
                                     content = new MusicFollowRequestContent()
                                     {
                                         isFollow = 1,
                                         musicId = latestPlayItem.musicId
                                     }
                                 }).ContinueWith((res) =>
                                 {
                                     // A reply other than code "1" counts as failure; the flag and the
                                     // RecentlyPlay row change only after the server accepted the
                                     // change.
                                     if (res.Result?.result?.code == "1")
                                     {
                                         latestPlayItem.isfollow = "true";
                                         sqlCmd = "UPDATE RecentlyPlay SET isFollow = 1 WHERE musicId=@musicId";
                                         // The musicId is bound as the @musicId parameter, so the
                                         // update touches the RecentlyPlay rows for this song.
                                         Sessions.SqLiteHelper.ExecuteNonQuery(sqlCmd, new SQLiteParameter("@musicId", latestPlayItem.musicId));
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
                                         musicId = latestPlayItem.musicId
                                     }
                                 }).ContinueWith((res) =>
                                 {
                                     // Unfollow mirrors the follow path. On code "1" the item goes
                                     // back to "false" and the table's isFollow to 0; otherwise
                                     // only the failure tip is shown.
                                     if (res.Result?.result?.code == "1")
                                     {
                                         latestPlayItem.isfollow = "false";
                                         sqlCmd = "UPDATE RecentlyPlay SET isFollow = 0 WHERE musicId=@musicId";
                                         Sessions.SqLiteHelper.ExecuteNonQuery(sqlCmd, new SQLiteParameter("@musicId", latestPlayItem.musicId));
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
        /// <summary>
        /// 全部播放
        /// </summary>
        private ICommand _playAllLatestCmd { get; set; }

        /// <summary>
        /// 全部播放
        /// </summary>
        public ICommand PlayAllLatestCmd
        {
            get
            {
                if (_playAllLatestCmd == null)
                {
                    _playAllLatestCmd = new DelegateCommand(() =>
                    {
                        // An empty list returns at once and leaves the existing queue as it is.
                        // Otherwise the queue is cleared and rebuilt from LatestPlayList in
                        // display order, so the id published below is that of the first entry, the
                        // most recently played song.
                        if (LatestPlayList.Count == 0)
                        {
                            return;
                        }

                        lock (LockList)
                        {
                            PlayListSource.Clear();
                            RandomList.Clear();
                        }


                        foreach (var recommended in LatestPlayList)
                        {
                            // The album, free-trial flag and rights go with the song, as in
                            // LatestPlayCommand, so the queue's trial check applies to it.
                            PlayListModel playListModel = new PlayListModel()
                            {
                                album = recommended.albumName,
                                artist = recommended.artist,
                                icon = recommended.icon,
                                name = recommended.name,
                                musicId = recommended.musicId,
                                isFreeTrail = recommended.isFree,
                                rights = recommended.rights
                            };
                            lock (LockList)
                            {
                                PlayListSource.Add(playListModel);
                                RandomList.Add(playListModel);
                            }
                        }
                        if (PlayListSource.Count > 0)
                        {
                            EventAggregator.GetEvent<PlayEvent>().Publish(PlayListSource[0].musicId);
                        }
                        ShowCurrentPlay();
                    });
                }
                return _playAllLatestCmd;
            }
        }

        public ICommand ShowContextMenuCommand
        {
            get
            {
                if (_showContextMenuCommand == null)
                {
                    _showContextMenuCommand = new DelegateCommand<Button>((btn) =>
                    {
                        // Uses the same context-menu handling as the recommended list. It clears
                        // MusicIdList, reopens the first Popup found under the Grid holding the
                        // button's StackPanel, and puts only this row's musicId in the list.
                        MusicIdList.Clear();  //默认要将音乐ID 列表清空

                        if (btn.Parent is StackPanel stackPanel)
                        {
                            var popups = Utilities.UiTreeHelper.UiTreeHelper.FindVisualChild<Popup>(stackPanel.Parent as Grid);
                            // Setting IsOpen to false first makes an already open popup close and
                            // open again.
                            popups[0].IsOpen = false;
                            popups[0].IsOpen = true;
                        }

                        if (btn.DataContext is LatestPlaySingleSong recommendedMusicItem)
                        {
                            MusicIdList.Add(recommendedMusicItem.musicId);
                        }

                    });
                }
                return _showContextMenuCommand;
            }
        }
        #endregion properties


        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Runs on every navigation to the page. The list is cleared first, so a missing
            // RecentlyPlay table or a query with no rows leaves it empty rather than showing old
            // entries.
            LatestPlayList.Clear();

            if (!Sessions.SqLiteHelper.TableExits("RecentlyPlay"))
            {
                return;
            }
            string sqlCmd = "SELECT * FROM RecentlyPlay";
            var dt = Sessions.SqLiteHelper.ExecuteQuery(sqlCmd);
            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }

            // Walks the rows from last to first, so rows A, B, C in query order become C, B, A in
            // the list and rows appended later show on top.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                // 时间最近的歌曲 添加到最上面
                DataRow row = dt.Rows[i];
                LatestPlaySingleSong latestPlaySingleSong = new LatestPlaySingleSong();
                // Text columns go through ToString, so each of these fields ends up a string.
                latestPlaySingleSong.icon = (row["icon"] ?? "").ToString();
                latestPlaySingleSong.name = (row["musicName"] ?? "").ToString();
                latestPlaySingleSong.artist = (row["singer"] ?? "").ToString();
                latestPlaySingleSong.albumName = (row["albumName"] ?? "").ToString();
                // These direct casts need albumId and musicId to come back as Int32 values and
                // isFree as a Boolean.
                latestPlaySingleSong.albumId = (int)row["albumId"];
                latestPlaySingleSong.musicId = (int)row["musicId"];
                // The value is lowercased, so it has the same form as the "true" and "false"
                // values CollectionCommand writes back.
                latestPlaySingleSong.isfollow = row["isFollow"].ToString().ToLower();
                // Recent-play rows always get an empty promotion.
                latestPlaySingleSong.promotion = "";
                latestPlaySingleSong.isFree = (bool)row["isFree"]; //是否为会员专享，1为是，0为否
                latestPlaySingleSong.rights = row["rights"].ToString();  //查询对应音乐当前的权益集合（横向拼接，没有则返回空）
                LatestPlayList.Add(latestPlaySingleSong);
            }
        }
    }

}
