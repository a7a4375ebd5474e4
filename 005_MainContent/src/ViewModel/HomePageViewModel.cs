/*
 * Loads the home page once, when the view model is built, and exposes the result as bindable lists
 * and commands for the home view. GetHomePageData fetches the content off the UI thread and fills
 * the bound lists. It then calls SetHomePageLayout on the dispatcher, which adds one control per
 * server layout entry to the grid that LayoutCommand stored earlier. That grid must already be
 * captured when the fetch completes; otherwise adding the controls has no target. The commands
 * react to clicks and selections by moving a scroll offset, switching tabs or chart categories,
 * navigating Prism regions, opening web links, toggling a song's favourite state and opening a
 * popup.
 */
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using MainContent.Controls.HomePage;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using SharedStructure;
using SharedStructure.CommonData;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Utilities.LogHelper;
using Utilities.UiTreeHelper;

namespace MainContent.ViewModel
{
    /// <summary>
    /// Relies on ViewModelBase for RegionManager, EventAggregator, ShowTipBox, MusicIdList and
    /// GlobalData; none of these is declared here.
    /// </summary>
    public class HomePageViewModel : ViewModelBase
    {

       /// <summary>
       /// Content part of the home response, set only in the fetch continuation after result code
       /// "1". It stays null if the request fails, so layout building and category switching check
       /// it before use.
       /// </summary>
       private HomeContent homePage;
       /// <summary>
       /// Holds the last selected index of the single-song tab control; it is written by
       /// SingSongSelectionChangedCommand and is not read in this class.
       /// </summary>
       public int _selectId;
       /// <summary>
       /// Bound scroll position for a list box. It starts at 0.5 and moves by whole steps, so a
       /// value always ends in .5 (0.5, 1.5, -0.5 ...); nothing here clamps it.
       /// </summary>
       public double Offset
		{
			get
			{
				return this._offset;
			}
			set
			{
				base.SetProperty<double>(ref this._offset, value, "Offset");
			}
		}
        /// <summary>
        /// Each command property creates its DelegateCommand on first read and caches it in the
        /// matching field, so every binding gets the same instance. This one moves Offset back by
        /// one item.
        /// </summary>
        public ICommand BackListBoxItemCommand
		{
			get
			{
				if (this._backListBoxItemCommand == null)
				{
					this._backListBoxItemCommand = new DelegateCommand(delegate
					{
						this.Offset -= 1.0;
					});
				}
				return this._backListBoxItemCommand;
			}
		}

		/// <summary>
		/// Moves Offset forward by one item; the mirror of BackListBoxItemCommand.
		/// </summary>
		public ICommand NextListBoxItemCommand
		{
			get
			{
				if (this._nextListBoxItemCommand == null)
				{
					this._nextListBoxItemCommand = new DelegateCommand(delegate
					{
						this.Offset += 1.0;
					});
				}
				return this._nextListBoxItemCommand;
			}
		}

		/// <summary>
		/// Names of the hot-chart categories shown in the combo box, filled once by the fetch
		/// continuation. Its positions are what MusicCategorySelectionChanged receives.
		/// </summary>
		public ObservableCollection<string> MusicCategoryList
		{
			get
			{
				return this._musicCategoryList;
			}
			set
			{
				base.SetProperty<ObservableCollection<string>>(ref this._musicCategoryList, value, "MusicCategoryList");
			}
		}

		/// <summary>
		/// Stays null until ShowContextMenuCommand first copies the user's playlists from
		/// GlobalData.
		/// </summary>
		public ObservableCollection<UserPlayListItem> SongMenuList
		{
			get
			{
				return this._songMenuList;
			}
			set
			{
				base.SetProperty<ObservableCollection<UserPlayListItem>>(ref this._songMenuList, value, "SongMenuList");
			}
		}

		/// <summary>
		/// Receives the combo box itself, so it can read SelectedIndex directly. It replaces the
		/// day, week and month single lists together so all three charts show the same category.
		/// </summary>
		public ICommand MusicCategorySelectionChanged
		{
			get
			{
				if (this._musicCategorySelectionChanged == null)
				{
					this._musicCategorySelectionChanged = new DelegateCommand<ComboBox>(delegate(ComboBox p)
					{
						if (this.homePage != null)
						{
							// The combo box leaves out categories with a blank or missing name, so
							// SelectedIndex is turned back into the position of that category in the
							// day chart, and that position is used against all three charts. This
							// assumes the day, week and month lists share the same category order. A
							// selection of -1 would throw.
							int index = this.homePage.hotDayMusic.items.IndexOf(this.homePage.hotDayMusic.items.Where(x => x != null && !string.IsNullOrWhiteSpace(x.categoryName)).ElementAt(p.SelectedIndex));
							// Example: if the day items are [Pop, blank, Rock], the combo shows
							// Pop and Rock. Picking Rock (SelectedIndex 1) finds Rock at index 2,
							// and each chart's items[2].musiclist is shown.
							this.DayHotSingleList = this.homePage.hotDayMusic.items[index].musiclist;
							this.WeekHotSingleList = this.homePage.hotWeekMusic.items[index].musiclist;
							this.MonthHotSingleList = this.homePage.hotMonthMusic.items[index].musiclist;
						}
					});
				}
				return this._musicCategorySelectionChanged;
			}
		}

		public ICommand SingSongSelectionChangedCommand
		{
			get
			{
				if (this._singSongSelectionChangedCommand == null)
				{

					// The binding passes the TabControl as object; the cast gives null for any
					// other type, and reading SelectedIndex then throws.
					this._singSongSelectionChangedCommand = new DelegateCommand<object>(delegate(object tab)
					{
						this._selectId = (tab as TabControl).SelectedIndex;
                    });
				}
				return this._singSongSelectionChangedCommand;
			}
		}

		public ICommand ShowMoreSongMenuCommand
		{
			get
			{
				if (this._showMoreSongMenuCommand == null)
				{
					this._showMoreSongMenuCommand = new DelegateCommand<Button>(delegate(Button btn)
					{
						// Walks up the visual tree from the clicked button. Only a TabControl
						// named "MCTab" is switched to its second tab; any other ancestor leaves
						// the UI unchanged.
						TabControl tabControl = UiTreeHelper.FindVisualParent<TabControl>(btn);
						bool isSongMenuTab = tabControl != null && tabControl.Name == "MCTab";
						if (isSongMenuTab)
						{
							tabControl.SelectedIndex = 1;
						}
					});
				}
				return this._showMoreSongMenuCommand;
			}
		}

		public ICommand ShowMoreAlbumCommand
		{
			get
			{
				if (this._showMoreAlbumCommand == null)
				{
					this._showMoreAlbumCommand = new DelegateCommand<TabControl>(delegate(TabControl tab)
					{
						// Reads the navigation journal of "MainContentRegion" so it can tell
						// whether the album list is already the current view.
						IRegionNavigationJournal regionJournal = base.RegionManager.Regions["MainContentRegion"].NavigationService.Journal;
						NavigationParameters navigationParameters = new NavigationParameters();
						// The parameter key is "showMoreAlbum " with a trailing space; a receiving
						// view must use the exact same string to read the TabControl.
						navigationParameters.Add("showMoreAlbum ", tab);
						// Navigation happens only when the journal's current entry is some other
						// view, so repeated clicks do not stack copies of ShowMoreAlbumView.
						bool isOtherView = regionJournal.CurrentEntry.Uri.ToString() != "ShowMoreAlbumView";
						if (isOtherView)
						{
							this.RegionManager.RequestNavigate("MainContentRegion", "ShowMoreAlbumView", navigationParameters);
						}
					});
				}
				return this._showMoreAlbumCommand;
			}
		}

        public ICommand ShowContextMenuCommand
        {
            get
            {
                if (_showContextMenuCommand == null)
                {
                    _showContextMenuCommand = new DelegateCommand<Button>(btn =>
                    {
                        try
                        {
                            // MusicIdList is the base-class list of songs the popup acts on. It is
                            // emptied first so the popup only ever carries the song of the row
                            // that was clicked.
                            MusicIdList.Clear();

                            if (btn.Parent is StackPanel stackPanel)
                            {
                                // The popup is looked for under the grid that holds the button's
                                // StackPanel, and the first match is used.
                                var popup = UiTreeHelper.FindVisualChild<Popup>(stackPanel.Parent as Grid);
                                // Closing before opening makes the popup show again at the new
                                // button even when it was already open for another row.
                                popup[0].IsOpen = false;
                                popup[0].IsOpen = true;

                            }

                            // Only a recommended-song row contributes an id; for any other data
                            // context the list stays empty.
                            if (btn.DataContext is RecommendedMusicItemsItem s)
                            {
                                MusicIdList.Add(s.musicId);
                            }

                            // The playlist list is refreshed from GlobalData on every open, so
                            // playlists created since the last open appear in the menu.
                            SongMenuList = ViewModelBase.GlobalData.SongMenuList;
                        }
                        catch (Exception e)
                        {
                            // Any exception, such as no Popup being found, is logged as a stack
                            // trace and the command ends quietly.
                            LogHelper.Info(e.StackTrace);
                        }
                    });
                }
                return _showContextMenuCommand;
            }
        }

        /// <summary>
        /// Toggles the favourite state of a recommended song on the server. The string isfollow
        /// picks the direction: "false" sends isFollow 1, and any other non-empty value sends
        /// isFollow 0.
        /// </summary>
        public ICommand CollectionCommand
        {
            get
            {
                if (this._collectionCommand == null)
                {
                    this._collectionCommand = new DelegateCommand<object>(delegate (object item)
                    {
                        // A parameter that is not a RecommendedMusicItemsItem gives null and the
                        // command does nothing.
                        var recommended = item as RecommendedMusicItemsItem;
                        if (recommended != null)
                        {
                            // A null or empty isfollow means the state is unknown, so no request
                            // is sent.
                            if (!string.IsNullOrEmpty(recommended.isfollow))
                            {
                                if (recommended.isfollow == "false")
                                {
                                    // The request carries the session user's id in the header and
                                    // the song id with isFollow = 1 in the content.
                                    HttpFactory.MusicFollow(new MusicFollowRequest
                                    {
                                        header = new Header
                                        {
                                            sonySelectId = Sessions.userInfo.sonySelectId
                                        },
                                        content = new MusicFollowRequestContent
                                        {
                                            isFollow = 1,
                                            musicId = recommended.musicId
                                        }
                                    }).ContinueWith(res =>
                                    {
                                        // Only result code "1" counts as success. A faulted task throws
                                        // from Result inside this continuation, and that exception goes
                                        // unobserved. isfollow changes only after the server
                                        // responds, so a second click before then sends the same
                                        // request again.
                                        if (res.Result?.result?.code == "1")
                                        {
                                            // Runs in a task continuation, so isfollow is changed
                                            // from a background thread, not the UI thread.
                                            recommended.isfollow = "true";
                                            base.ShowTipBox("添加收藏成功!");
                                        }
                                        else base.ShowTipBox("收藏失败!");
                                    });
                                }
                                else
                                {
                                    // Unfollow request, identical to the follow request except for
                                    // isFollow = 0.
                                    HttpFactory.MusicFollow(new MusicFollowRequest
                                    {
                                        header = new Header
                                        {
                                            sonySelectId = Sessions.userInfo.sonySelectId
                                        },
                                        content = new MusicFollowRequestContent
                                        {
                                            isFollow = 0,
                                            musicId = recommended.musicId
                                        }
                                    }).ContinueWith(res =>
                                    {
                                        // Same result check as the follow path: only code "1"
                                        // flips isfollow back to "false"; anything else shows the
                                        // failure tip.
                                        if (res.Result?.result?.code == "1")
                                        {
                                            recommended.isfollow = "false";
                                            base.ShowTipBox("取消收藏成功!");
                                        }
                                        else base.ShowTipBox("取消收藏失败!");
                                    });
                                }
                            }
                        }
                    });
                }
                return this._collectionCommand;
            }
        }

		public ICommand ShowMoreSingleSongCommand
		{
			get
			{
				if (this._showMoreSingleSongCommand == null)
				{
					this._showMoreSingleSongCommand = new DelegateCommand<TabControl>(delegate(TabControl tab)
					{
						// Selects the fourth tab (index 3) of the TabControl passed as the
						// parameter.
						tab.SelectedIndex = 3;
					});
				}
				return this._showMoreSingleSongCommand;
			}
		}

		/// <summary>
		/// Opens a clicked home-page item by its type. "album" navigates to AlbumDetailView with
		/// albumId, and "musiclist" navigates to MusicListDetailView with musiclistId. "other"
		/// opens content in the system when it is an http or https link, and any other type is
		/// ignored.
		/// </summary>
		public ICommand OpenTypeContentCommand
		{
			get
			{
				if (this._openTypeContentCommand == null)
				{
					this._openTypeContentCommand = new DelegateCommand<ListBoxItem>(delegate(ListBoxItem l)
					{
						// Only list box items whose Content is an ItemsItem are handled; other
						// items and nulls are ignored.
						if (l != null && l.Content != null && l.Content is ItemsItem)
						{
							var itemsItem = l.Content as ItemsItem;
							string type = itemsItem.type;
							// Any type that is not "other", "album" or "musiclist" falls through
							// both branches and does nothing.
							if (type != "other")
							{
								if (type != "album")
								{
									if (type == "musiclist")
									{
									    var navigationParameters = new NavigationParameters();
										navigationParameters.Add("musiclistId", itemsItem.contentId);
										base.RegionManager.RequestNavigate("MainContentRegion", "MusicListDetailView",
											navigationParameters);
									}
								}
								else
								{
									var navigationParameters = new NavigationParameters();
									navigationParameters.Add("albumId", itemsItem.contentId);
									base.RegionManager.RequestNavigate("MainContentRegion", "AlbumDetailView",
										navigationParameters);
								}
							}
							else if (!string.IsNullOrEmpty(itemsItem.content) && IsWebLink(itemsItem.content))
							{
								// One shared Process object is reused, so each link click
								// overwrites its FileName and starts it again.
								Pro.StartInfo.FileName = itemsItem.content;
								Pro.Start();
							}
						}
					});
				}
				return this._openTypeContentCommand;
			}
		}

		/// <summary>
		/// Captures the grid that SetHomePageLayout fills. The view has to run this command before
		/// the home data arrives, or adding the layout controls fails.
		/// </summary>
		public ICommand LayoutCommand
		{
			get
			{
				if (this._layoutCommand == null)
				{
					this._layoutCommand = new DelegateCommand<Grid>(delegate(Grid grid)
					{
						this._homeGrid = grid;
					});
				}
				return this._layoutCommand;
			}
		}

		/// <summary>
		/// Backing field _homePage is not assigned anywhere in this class; the fetched data lives
		/// in the homePage field instead.
		/// </summary>
		public HttpService.Models.Response.Home HomePage
		{
			get
			{
				return this._homePage;
			}
			set
			{
				base.SetProperty<HttpService.Models.Response.Home>(ref this._homePage, value, "HomePage");
			}
		}

		public ObservableCollection<ItemsItem> TopBannerList
		{
			get
			{
				return this._topBannerList;
			}
			set
			{
				base.SetProperty<ObservableCollection<ItemsItem>>(ref this._topBannerList, value, "TopBannerList");
			}
		}

		public ObservableCollection<RecommendedItemsItem> RecommendedSongMenuList
		{
			get
			{
				return this._recommendedSongMenuList;
			}
			set
			{
				base.SetProperty<ObservableCollection<RecommendedItemsItem>>(ref this._recommendedSongMenuList, value, "RecommendedSongMenuList");
			}
		}

		public ObservableCollection<LatestItemsItem> LatestReleaseAlbumList
		{
			get
			{
				return this._latestReleaseAlbumList;
			}
			set
			{
				base.SetProperty<ObservableCollection<LatestItemsItem>>(ref this._latestReleaseAlbumList, value, "LatestReleaseAlbumList");
			}
		}

		public LatestReleaseAlbum LatestReleasedAlbums
		{
			get
			{
				return this._latestReleasedAlbums;
			}
			set
			{
				base.SetProperty<LatestReleaseAlbum>(ref this._latestReleasedAlbums, value, "LatestReleasedAlbums");
			}
		}

		/// <summary>
		/// Release time text copied unchanged from the response, with no parsing or formatting.
		/// </summary>
		public string LatestAlbumsReleasedTime
		{
			get
			{
				return this._latestAlbumsReleasedTime;
			}
			set
			{
				base.SetProperty<string>(ref this._latestAlbumsReleasedTime, value, "LatestAlbumsReleasedTime");
			}
		}

		public ObservableCollection<LatestItemsItem> RecommendedAlbumList
		{
			get
			{
				return this._recommendedAlbumList;
			}
			set
			{
				base.SetProperty<ObservableCollection<LatestItemsItem>>(ref this._recommendedAlbumList, value, "RecommendedAlbumList");
			}
		}

		public ObservableCollection<RecommendedMusicItemsItem> RecommendedHotSingleList
		{
			get
			{
				return this._recommendedHotSingleList;
			}
			set
			{
				base.SetProperty<ObservableCollection<RecommendedMusicItemsItem>>(ref this._recommendedHotSingleList, value, "RecommendedHotSingleList");
			}
		}

		/// <summary>
		/// Each chart list is replaced as a whole on a category change rather than edited in place,
		/// so bindings see a new collection.
		/// </summary>
		public ObservableCollection<RecommendedMusicItemsItem> DayHotSingleList
		{
			get
			{
				return this._dayHotSingleList;
			}
			set
			{
				base.SetProperty<ObservableCollection<RecommendedMusicItemsItem>>(ref this._dayHotSingleList, value, "DayHotSingleList");
			}
		}

		public ObservableCollection<RecommendedMusicItemsItem> WeekHotSingleList
		{
			get
			{
				return this._weekHotSingleList;
			}
			set
			{
				base.SetProperty<ObservableCollection<RecommendedMusicItemsItem>>(ref this._weekHotSingleList, value, "WeekHotSingleList");
			}
		}

		public ObservableCollection<RecommendedMusicItemsItem> MonthHotSingleList
		{
			get
			{
				return this._monthHotSingleList;
			}
			set
			{
				base.SetProperty<ObservableCollection<RecommendedMusicItemsItem>>(ref this._monthHotSingleList, value, "MonthHotSingleList");
			}
		}

		/// <summary>
		/// Turns the server's ordered layout keys into controls. The entry at index i goes into
		/// grid row i + 1; for example entry 0 lands in row 1. Keys are matched with Contains in a
		/// fixed order: latest albums, recommended music lists, common columns, hot day music, then
		/// middle banners. A key matching none of them adds nothing.
		/// </summary>
		private void SetHomePageLayout(string[] layout)
		{
			for (int i = 0; i < layout.Length; i++)
			{
				string content = layout[i];
				// Album and song-menu controls take this view model as DataContext, so they bind
				// to the lists exposed above.
				bool isLatestAlbum = content.Contains("latestReleaseAlbum");
				if (isLatestAlbum)
				{
					AlbumTabCtrl albumTabCtrl = new AlbumTabCtrl
					{
						DataContext = this,
						Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
					};
					// The control is added before its row is set; the attached Grid.Row value
					// still applies to the layout.
					this._homeGrid.Children.Add(albumTabCtrl);
					albumTabCtrl.SetValue(Grid.RowProperty, i + 1);
				}
				else
				{
					bool isSongMenu = content.Contains("recommendedMusiclist");
					if (isSongMenu)
					{
						SongMenuListBox songMenuListBox = new SongMenuListBox
						{
							DataContext = this,
							Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
						};
						this._homeGrid.Children.Add(songMenuListBox);
						songMenuListBox.SetValue(Grid.RowProperty, i + 1);
					}
					else
					{
						// Common-column keys end in a number from 1 to 15 that picks which
						// commonColumnN to show.
						bool isCommonColumn = content.Contains("commonColumn");
						if (isCommonColumn)
						{
							// Removing the first 12 characters drops "commonColumn", so
							// "commonColumn7" becomes "7" and selects case 7. The key must start
							// with that word, and a key with no digits gives an empty string,
							// which Convert.ToInt32 rejects.
							switch (Convert.ToInt32(content.Remove(0, 12)))
							{
							case 1:
							{
								// An empty column gets no control, but its row number is still
								// used, so that grid row stays empty.
								bool isEmpty = this.homePage.commonColumn1.items.Count == 0;
								if (!isEmpty)
								{
									// A column control binds to the whole column object, not just
									// its items.
									GeneralColumnListBox generalColumnListBox = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn1,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox);
									generalColumnListBox.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 2:
							{
								bool isEmpty = this.homePage.commonColumn2.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox2 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn2,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox2);
									generalColumnListBox2.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 3:
							{
								bool isEmpty = this.homePage.commonColumn3.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox3 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn3,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox3);
									generalColumnListBox3.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 4:
							{
								bool isEmpty = this.homePage.commonColumn4.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox4 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn4,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox4);
									generalColumnListBox4.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 5:
							{
								bool isEmpty = this.homePage.commonColumn5.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox5 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn5,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox5);
									generalColumnListBox5.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 6:
							{
								bool isEmpty = this.homePage.commonColumn6.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox6 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn6,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox6);
									generalColumnListBox6.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 7:
							{
								bool isEmpty = this.homePage.commonColumn7.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox7 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn7,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox7);
									generalColumnListBox7.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 8:
							{
								bool isEmpty = this.homePage.commonColumn8.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox8 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn8,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox8);
									generalColumnListBox8.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 9:
							{
								bool isEmpty = this.homePage.commonColumn9.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox9 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn9,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox9);
									generalColumnListBox9.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 10:
							{
								bool isEmpty = this.homePage.commonColumn10.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox10 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn10,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox10);
									generalColumnListBox10.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 11:
							{
								bool isEmpty = this.homePage.commonColumn11.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox11 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn11,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox11);
									generalColumnListBox11.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 12:
							{
								bool isEmpty = this.homePage.commonColumn12.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox12 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn12,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox12);
									generalColumnListBox12.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 13:
							{
								bool isEmpty = this.homePage.commonColumn13.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox13 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn13,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox13);
									generalColumnListBox13.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 14:
							{
								bool isEmpty = this.homePage.commonColumn14.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox14 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn14,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox14);
									generalColumnListBox14.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							case 15:
							{
								bool isEmpty = this.homePage.commonColumn15.items.Count == 0;
								if (!isEmpty)
								{
									GeneralColumnListBox generalColumnListBox15 = new GeneralColumnListBox
									{
										DataContext = this.homePage.commonColumn15,
										Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
									};
									this._homeGrid.Children.Add(generalColumnListBox15);
									generalColumnListBox15.SetValue(Grid.RowProperty, i + 1);
								}
								continue;
							}
							// Numbers outside 1 to 15 add nothing for this entry.
							default:
								continue;
							}
						}
						else
						{
							// The single-song tab control serves the day, week and month charts
							// together, bound to this view model.
							bool isHotMusic = content.Contains("hotDayMusic");
							if (isHotMusic)
							{
								SingleSongTabCtrl singleSongTabCtrl = new SingleSongTabCtrl
								{
									DataContext = this,
									Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
								};
								this._homeGrid.Children.Add(singleSongTabCtrl);
								singleSongTabCtrl.SetValue(Grid.RowProperty, i + 1);
							}
							else
							{
								bool isMiddleBanner = content.Contains("middleBanners");
								if (isMiddleBanner)
								{
									// Removing 13 characters drops "middleBanners", so
									// "middleBanners3" yields 3 and selects middleBanners3.
									switch (Convert.ToInt32(content.Remove(0, 13)))
									{
									case 1:
									{
										bool isEmpty = this.homePage.middleBanners1.items.Count == 0;
										if (!isEmpty)
										{
											// Unlike common columns, a banner control binds
											// directly to the banner items list.
											MiddleBannerListBox middleBannerListBox = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners1.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox);
											middleBannerListBox.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 2:
									{
										bool isEmpty = this.homePage.middleBanners2.items.Count == 0;
										if (!isEmpty)
										{
											MiddleBannerListBox middleBannerListBox2 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners2.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox2);
											middleBannerListBox2.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 3:
									{
										bool isEmpty = this.homePage.middleBanners3.items.Count == 0;
										if (!isEmpty)
										{
											MiddleBannerListBox middleBannerListBox3 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners3.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox3);
											middleBannerListBox3.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 4:
									{
										bool isEmpty = this.homePage.middleBanners4.items.Count == 0;
										if (!isEmpty)
										{
											MiddleBannerListBox middleBannerListBox4 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners4.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox4);
											middleBannerListBox4.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 5:
									{
										bool isEmpty = this.homePage.middleBanners5.items.Count == 0;
										if (!isEmpty)
										{
											MiddleBannerListBox middleBannerListBox5 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners5.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox5);
											middleBannerListBox5.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 6:
									{
										bool isEmpty = this.homePage.middleBanners6.items.Count == 0;
										if (!isEmpty)
										{
											MiddleBannerListBox middleBannerListBox6 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners6.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox6);
											middleBannerListBox6.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 7:
									{
										bool isEmpty = this.homePage.middleBanners7.items.Count == 0;
										if (!isEmpty)
										{
											MiddleBannerListBox middleBannerListBox7 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners7.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox7);
											middleBannerListBox7.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 8:
									{
										bool isEmpty = this.homePage.middleBanners8.items.Count == 0;
										if (!isEmpty)
										{
											MiddleBannerListBox middleBannerListBox8 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners8.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox8);
											middleBannerListBox8.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 9:
									{
										bool isEmpty = this.homePage.middleBanners9.items.Count == 0;
										if (!isEmpty)
										{
											MiddleBannerListBox middleBannerListBox9 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners9.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox9);
											middleBannerListBox9.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 10:
									{
										bool isEmpty = this.homePage.middleBanners10.items.Count == 0;
										if (!isEmpty)
										{
											MiddleBannerListBox middleBannerListBox10 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners10.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox10);
											middleBannerListBox10.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 11:
									{
										bool isEmpty = this.homePage.middleBanners11.items.Count == 0;
										if (!isEmpty)
										{
											MiddleBannerListBox middleBannerListBox11 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners11.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox11);
											middleBannerListBox11.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 12:
									{
										bool isEmpty = this.homePage.middleBanners12.items.Count == 0;
										if (!isEmpty)
										{
											MiddleBannerListBox middleBannerListBox12 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners12.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox12);
											middleBannerListBox12.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 13:
									{
										bool isEmpty = this.homePage.middleBanners13.items.Count == 0;
										if (!isEmpty)
										{
											MiddleBannerListBox middleBannerListBox13 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners13.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox13);
											middleBannerListBox13.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 14:
									{
										bool isEmpty = this.homePage.middleBanners14.items.Count == 0;
										if (!isEmpty)
										{
											MiddleBannerListBox middleBannerListBox14 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners14.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox14);
											middleBannerListBox14.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									case 15:
									{
										// Same emptiness rule as the other banner cases, written
										// as a positive check.
										bool hasItems = this.homePage.middleBanners15.items.Count != 0;
										if (hasItems)
										{
											MiddleBannerListBox middleBannerListBox15 = new MiddleBannerListBox
											{
												DataContext = this.homePage.middleBanners15.items,
												Margin = new Thickness(32.0, 36.0, 32.0, 0.0)
											};
											this._homeGrid.Children.Add(middleBannerListBox15);
											middleBannerListBox15.SetValue(Grid.RowProperty, i + 1);
										}
										continue;
									}
									default:
										// Banner numbers outside 1 to 15 add nothing.
										continue;

									}
								}
							}
						}
					}
				}
			}
		}

		private static bool IsWebLink(string link)
		{
			Uri uri;
			return Uri.TryCreate(link.Trim(), UriKind.Absolute, out uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
		}

		/// <summary>
		/// Created once with the view model and reused by OpenTypeContentCommand for every external
		/// link.
		/// </summary>
		private Process Pro=new Process();
		/// <summary>
		/// Starting offset half an item in, which Back and Next then move in steps of 1.0.
		/// </summary>
		private double _offset = 0.5;
		private ObservableCollection<string> _musicCategoryList = new ObservableCollection<string>();

		private ObservableCollection<ItemsItem> _topBannerList = new ObservableCollection<ItemsItem>();

		private ObservableCollection<RecommendedItemsItem> _recommendedSongMenuList = new ObservableCollection<RecommendedItemsItem>();

		private ObservableCollection<LatestItemsItem> _latestReleaseAlbumList = new ObservableCollection<LatestItemsItem>();

		private LatestReleaseAlbum _latestReleasedAlbums = new LatestReleaseAlbum();

		private ObservableCollection<LatestItemsItem> _recommendedAlbumList = new ObservableCollection<LatestItemsItem>();

		private ObservableCollection<RecommendedMusicItemsItem> _recommendedHotSingleList = new ObservableCollection<RecommendedMusicItemsItem>();

		private ObservableCollection<RecommendedMusicItemsItem> _dayHotSingleList = new ObservableCollection<RecommendedMusicItemsItem>();

		private ObservableCollection<RecommendedMusicItemsItem> _weekHotSingleList = new ObservableCollection<RecommendedMusicItemsItem>();

		private ObservableCollection<RecommendedMusicItemsItem> _monthHotSingleList = new ObservableCollection<RecommendedMusicItemsItem>();

		private ICommand _backListBoxItemCommand;

		private ICommand _nextListBoxItemCommand;

		private ObservableCollection<UserPlayListItem> _songMenuList;

		private ICommand _musicCategorySelectionChanged;

		private ICommand _singSongSelectionChangedCommand;

		private ICommand _showMoreSongMenuCommand;

		private ICommand _showMoreAlbumCommand;

		private ICommand _showContextMenuCommand;

		private ICommand _collectionCommand;

		private ICommand _showMoreSingleSongCommand;

		private ICommand _openTypeContentCommand;

		private ICommand _layoutCommand;

		/// <summary>
		/// Set only by LayoutCommand; SetHomePageLayout adds children to it without a null check.
		/// </summary>
		private Grid _homeGrid;

		private HttpService.Models.Response.Home _homePage;

		private string _latestAlbumsReleasedTime;
        /// <summary>
        /// The fetch starts from the constructor, so data loading begins as soon as the container
        /// builds the view model.
        /// </summary>
        public HomePageViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(
	        eventAggregator, regionManager)
        {
	        // Only exceptions thrown while starting the request are caught here; failures inside
	        // the continuation happen later and bypass this handler.
	        try
	        {
		        GetHomePageData();
	        }
	        catch (Exception e)
	        {
		        // Hides the loading overlay that GetHomePageData may already have shown, so the
		        // page is not left covered.
		        EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
		        LogHelper.Info(e.StackTrace);
	        }
        }

        private void GetHomePageData()
        {
	        // Shows the loading overlay; the continuation hides it again once the layout is built.
	        EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);
	        System.Threading.Tasks.Task<HttpService.Models.Response.Home> res = HttpFactory.GetHome(new CommonRequest()
	        {
		        header = new Header
		        {
			        sonySelectId = Sessions.userInfo.sonySelectId
		        }
	        });
	        // The continuation runs on a thread-pool thread. UI collection changes and grid work
	        // are therefore sent through the dispatcher, while whole-list property assignments are
	        // made directly.
	        res.ContinueWith((t) =>
	        {
		        // Only result code "1" is treated as success. Any other code skips the data
		        // assignment, but the dispatcher block below still runs and hides the overlay.
		        if (t.Result != null && t.Result.result.code == "1")
		        {
			        // Keeps the response content for later commands, which read its charts and
			        // columns.
			        homePage = res.Result.content;
			        TopBannerList = homePage.topBanners.items;
			        RecommendedSongMenuList = homePage.recommendedMusiclist.items;
			        LatestReleaseAlbumList = homePage.latestReleaseAlbum.items;
			        LatestAlbumsReleasedTime = homePage.latestReleaseAlbum.releaseTime;
			        RecommendedAlbumList = homePage.recommendedAlbum.items;
			        RecommendedHotSingleList = homePage.recommendedMusic.items;
			        // Categories with a blank or missing name are left out of the combo box;
			        // MusicCategorySelectionChanged skips them too when it turns the combo position
			        // back into a chart index.
			        foreach (HotMusicSingleItemsItem item in homePage.hotDayMusic.items)
			        {
				        if (item != null && !string.IsNullOrWhiteSpace(item.categoryName))
				        {
					        // Bound ObservableCollections must be changed on the UI thread, so
					        // each category name is added through a separate Invoke.
					        Application.Current.Dispatcher.Invoke(() =>
					        {
                                MusicCategoryList.Add(item.categoryName);
					        });
				        }
			        }
			        // The first category of each chart is shown initially, matching the combo's
			        // first entry when that category has a name. An empty chart list makes index 0
			        // throw here.
			        DayHotSingleList = homePage.hotDayMusic.items[0].musiclist;
			        WeekHotSingleList = homePage.hotWeekMusic.items[0].musiclist;
			        MonthHotSingleList = homePage.hotMonthMusic.items[0].musiclist;
			        // A user with no id in the session gets the free-trial control made visible
			        // through GlobalData.
			        if (string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
			        {
				        GlobalData.FreeTrailControlVisible = Visibility.Visible;
			        }
		        }
		        // Layout and overlay changes touch UI elements, so they are run on the dispatcher.
		        Application.Current.Dispatcher.Invoke(() =>
		        {
			        // Without data there is nothing to lay out, and the grid keeps only what the
			        // view itself defines.
			        if (homePage != null)
				        SetHomePageLayout(homePage.layout);
			        // Runs whether or not the layout was built, so the overlay is removed on both
			        // success and failure codes.
			        EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
		        });
	        });

        }
    }
}
