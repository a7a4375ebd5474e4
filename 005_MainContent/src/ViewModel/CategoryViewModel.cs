/*
 * Drives the album category page. On construction it starts three loads in the background: the
 * category tree, the brand list and the search conditions, each going into its own bound property
 * when its HTTP reply arrives. Commands from the view store the chosen category ids, filters and
 * sort key in private fields, and each change re-runs GetAlbumByCategory, which sends all of those
 * fields in one request and replaces CategorySource with the reply. The category command finds the
 * clicked entry by walking CategoryItems, so that tree must be loaded first. Numbered queries and
 * a loading page published through the event aggregator keep only the latest album reply on
 * screen.
 */
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure;
using CommonData = SharedStructure.CommonData;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MainContent.ViewModel
{
    /// <summary>
    /// 专辑分类详页viewmodel
    /// </summary>
    public class CategoryViewModel : ViewModelBase
    {
        #region 属性变更通知

        /// <summary>
        /// Albums on screen. Each accepted GetAlbumByCategory reply replaces the whole collection;
        /// no code here edits its items one by one.
        /// </summary>
        private ObservableCollection<GetAlbumByCategoryContentListItem> _categorySource;
        public ObservableCollection<GetAlbumByCategoryContentListItem> CategorySource
        {
            get { return _categorySource; }
            set { SetProperty(ref _categorySource, value); }
        }

        /// <summary>
        /// Category tree from GetAllCategory. Each item has a categoryName, a categoryId and a
        /// sublist of groups, which SlectedCommand searches to resolve a clicked button.
        /// </summary>
        private ObservableCollection<GetAllCategoryListItem> _categoryItems;
        public ObservableCollection<GetAllCategoryListItem> CategoryItems
        {
            get { return _categoryItems; }
            set { SetProperty(ref _categoryItems, value); }
        }

        /// <summary>
        /// ShowCategoryWordCommand sets this to Visible, and SlectedCommand sets it to Hidden once
        /// it matches a category.
        /// </summary>
        private Visibility _categoryWordVisible;
        public Visibility CategoryWordVisible
        {
            get { return _categoryWordVisible; }
            set { SetProperty(ref _categoryWordVisible, value); }
        }

        /// <summary>
        /// Brand options from GetaAlbumBrand, with the first entry of the server list removed
        /// before it is assigned.
        /// </summary>
        private ObservableCollection<SearchConditionItem> _albumBrand;
        public ObservableCollection<SearchConditionItem> AlbumBrand
        {
            get { return _albumBrand; }
            set { SetProperty(ref _albumBrand, value); }
        }

        /// <summary>
        /// Filter options from GetSearchCondition. It stays null if that request returns nothing.
        /// </summary>
        private SearchConditionContent _condition;
        public SearchConditionContent Condition
        {
            get { return _condition; }
            set { SetProperty(ref _condition, value); }
        }

        /// <summary>
        /// Label of the current category. The constructor sets it to "全部分类", and after a choice it
        /// holds the category, group and button text joined by dashes.
        /// </summary>
        private string _selectedString;
        public string SelectedString
        {
            get { return _selectedString; }
            set { SetProperty(ref _selectedString, value); }
        }

        /// <summary>
        /// Bit rate label. It is "全部" at start and after ResetCommand, which matches a null
        /// _bitrate.
        /// </summary>
        private string _selectedBitRate = "全部";
        public string SelectedBitRate
        {
            get { return _selectedBitRate; }
            set { SetProperty(ref _selectedBitRate, value); }
        }

        /// <summary>
        /// Brand label. It is "全部" at start and after ResetCommand, which matches _brandId 0.
        /// </summary>
        private string _selectedBrand = "全部";
        public string SelectedBrand
        {
            get { return _selectedBrand; }
            set { SetProperty(ref _selectedBrand, value); }
        }


        #endregion

        /// <summary>
        /// Category ids sent as pId and subId. Only SlectedCommand sets them, and ResetCommand
        /// leaves them alone, so a reset keeps the chosen category.
        /// </summary>
        private int _pid;
        private int _subId;
        private int _brandId;
        /// <summary>
        /// Grade filter: 0, 100 or 200, set from the "全部", "会员" and "PLUS会员" buttons of
        /// ListButtonCommand.
        /// </summary>
        private int _grade;
        /// <summary>
        /// Bit rate and format filters. Each is null when "全部" is picked and otherwise holds the
        /// button text itself.
        /// </summary>
        private string _bitrate;
        private string _format;
        /// <summary>
        /// Sort key sent as orderby. It starts as "DS" and is replaced by the raw parameter of
        /// SortCommand.
        /// </summary>
        private string _orderBy = "DS";
        /// <summary>
        /// Number of the latest album query; a reply to an older one is dropped.
        /// </summary>
        private int _albumQuery;
        
        /// <summary>
        /// The three loads run on a pool thread, and each only starts its request, so construction
        /// returns at once and the replies can arrive in any order. No album query is made here;
        /// CategorySource stays null until a command runs GetAlbumByCategory.
        /// </summary>
        public CategoryViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
            Task.Run(() =>
               {
                   SelectedString = "全部分类";
                   GetAllCategory();
                   GetaAlbumBrand();
                   GetSearchCondition();

               });





        }


        /// <summary>
        /// 获取所有专辑分类
        /// </summary>
        private void GetAllCategory()
        {

            // The request carries only the session's sonySelectId. A null reply or a result code
            // other than "1" shows a message box and leaves CategoryItems as it was; otherwise the
            // reply list replaces it.
            HttpFactory.GetAllAlbumCategory(new CommonRequest()
            {
                header = new Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                }

            }).ContinueWith(res =>
            {

                if (res.Result == null)
                {
                    System.Windows.MessageBox.Show("服务器异常！");
                    return;
                }

                if (res.Result.result.code != "1")
                {
                    System.Windows.MessageBox.Show("获取专辑所有分类失败！");
                    return;
                }

                CategoryItems = res.Result.content.list;


            });
        }


        /// <summary>
        /// 根据专辑分类获取所有专辑
        /// </summary>
        private void GetAlbumByCategory()
        {

            // Shows the loading page before the request starts. The continuation of the latest
            // query hides it again whether or not a result came back, so it is not left visible.
            var query = System.Threading.Interlocked.Increment(ref _albumQuery);
            EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);

            // Always asks for page 0 with size 100, so at most the first hundred matches are
            // shown. Every filter field is sent as it stands, including the 0 and null values
            // written for "全部".
            HttpFactory.GetAlbumByCategory(new GetAlbumByCategoryRequest()
            {
                header = new Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                },
                content = new GetAlbumByCategoryRequestContent()
                {
                    pageNo = 0,
                    pageSize = 100,
                    pId = _pid,
                    subId = _subId,
                    orderby = _orderBy,
                    format = _format,
                    bitrate = _bitrate,
                    brandId = _brandId,
                    grade = _grade
                }
            }).ContinueWith(res =>
            {
                // A reply that arrives after a newer query started would show albums of the old
                // filters, so it is dropped.
                if (query != _albumQuery)
                    return;
                // A null reply keeps the old albums on screen, but the loading page below is still
                // hidden.
                if (res.Result != null)
                {
                    CategorySource = res.Result.content.list;
                }

                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);

            });

            // Recorded as soon as the request is sent, without waiting for its reply.
            PutPageViewRecord("专辑分类详情");

        }


        /// <summary>
        /// 专辑店条件筛选
        /// </summary>
        private void GetSearchCondition()
        {

            // Asks for page 0 with size 11. Unlike GetAllCategory, a null reply is ignored without
            // any message.
            HttpFactory.GetSearchCondition(new SearchConditionRequest()
            {
                header = new Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                },
                content = new SearchConditionRequestContent()
                {
                    pageNo = 0,
                    pageSize = 11
                }
            }).ContinueWith(res =>
            {
                if (res != null && res.Result != null)
                {
                    Condition = res.Result.content;
                }


            });
        }

        /// <summary>
        /// 专辑品牌
        /// </summary>
        private void GetaAlbumBrand()
        {
            HttpFactory.GetAlbumBrand().ContinueWith(res =>
            {
                if (res.Result != null)
                {
                    // Drops the first brand of the reply before binding, so the view gets the list
                    // without that entry.
                    res.Result.content.brand.RemoveAt(0);
                    AlbumBrand = res.Result.content.brand;

                }
            });
        }



        #region Commands


        #region 选择专辑分类
        private ICommand _slectedCommand;
        public ICommand SlectedCommand
        {
            get
            {
                if (_slectedCommand == null)
                {
                    // Tag holds the clicked group and DataContext the clicked sub-category. The
                    // group is looked up in CategoryItems with == to find its parent category.
                    // Example: category "Pop", group "Region" and button "Asia" give
                    // SelectedString "Pop-Region-Asia".
                    _slectedCommand = new DelegateCommand<RadioButton>((RadioButton radio) =>
                    {

                        var selectWord = radio.Tag as GetAllCategorySublistItem;
                        var selectItem = radio.DataContext as GetAllCategorySubItems;



                        // CategoryItems must already be loaded when this runs. If no group
                        // matches, the loops end without changing any field and no query is sent.
                        foreach (var items in CategoryItems)
                        {

                            foreach (var item in items.sublist)
                            {
                                if (item == selectWord)
                                {
                                    SelectedString = items.categoryName + "-" + selectWord.groupName +
                                        "-" + radio.Content;
                                    CategoryWordVisible = Visibility.Hidden;
                                    _pid = items.categoryId;
                                    _subId = selectItem.categoryId;
                                    // Inside the task, the ids are set again from the captured
                                    // category and sub-category right before the query reads them.
                                    Task.Run(() =>
                                    {
                                        _pid = items.categoryId;
                                        _subId = selectItem.categoryId;
                                        GetAlbumByCategory();
                                    });


                                    // Stops at the first match, so a group object listed under two
                                    // categories resolves to the first one.
                                    return;
                                }
                            }
                        }

                    });
                }
                return _slectedCommand;
            }
        }
        #endregion

        private ICommand _listButtonCommand;
        public ICommand ListButtonCommand
        {
            get
            {
                if (_listButtonCommand == null)
                {
                    // Tag names the filter group and Content holds the label. A button whose
                    // DataContext is not a SearchConditionItem does nothing. The switch runs on a
                    // pool thread, and the query always follows it, even for a tag that matches no
                    // case, which re-sends the same filters.
                    _listButtonCommand = new DelegateCommand<RadioButton>((RadioButton btn) =>
                    {
                        string tag = btn.Tag.ToString();
                        string content = btn.Content.ToString();

                        var selectedItem = btn.DataContext as SearchConditionItem;
                        if (selectedItem == null)
                        {
                            return;
                        }

                        Task.Run(() =>
                        {


                            switch (tag)
                            {
                                case "brand":
                                    // Example: a brand button with id 12 and label "X" sets
                                    // _brandId to 12 and SelectedBrand to "X". "全部" sets 0 without
                                    // reading the id.
                                    _brandId = content == "全部" ? 0 : Convert.ToInt32(selectedItem.id);
                                    SelectedBrand = content;
                                    break;

                                case "grade":
                                    // A label other than the three below leaves _grade unchanged.
                                    // Example: "PLUS会员" gives 200.
                                    switch (content)
                                    {
                                        case "全部":
                                            _grade = 0;
                                            break;

                                        case "会员":
                                            _grade = 100;
                                            break;

                                        case "PLUS会员":
                                            _grade = 200;
                                            break;
                                    }
                                    break;

                                case "format":
                                    // Format has no label property here, so only the query
                                    // changes.
                                    _format = content == "全部" ? null : content;
                                    break;

                                case "bitRate":
                                    _bitrate = content == "全部" ? null : content;
                                    SelectedBitRate = content;
                                    break;
                            }

                            GetAlbumByCategory();
                        });
                    });
                }
                return _listButtonCommand;
            }
        }


        #region 排序
        private ICommand _sortCommand;
        public ICommand SortCommand
        {
            get
            {
                if (_sortCommand == null)
                {
                    // The parameter is stored as given, with no check against known sort keys, and
                    // the query runs on a pool thread.
                    _sortCommand = new DelegateCommand<string>((string sort) =>
                    {
                        Task.Run(() =>
                        {

                            _orderBy = sort;
                            GetAlbumByCategory();

                        });

                    });
                }
                return _sortCommand;
            }
        }
        #endregion


        #region 重置
        private ICommand _resetCommand;
        public ICommand ResetCommand
        {
            get
            {
                if (_resetCommand == null)
                {
                    // Clears brand, format, grade and bit rate and restores their labels, but
                    // keeps the category ids and sort key. Here the query starts on the calling
                    // thread.
                    _resetCommand = new DelegateCommand(() =>
                    {
                        _brandId = 0;
                        _format = null;
                        _grade = 0;
                        _bitrate = null;
                        SelectedBitRate = "全部";
                        SelectedBrand = "全部";
                        GetAlbumByCategory();
                    });
                }
                return _resetCommand;
            }
        }
        #endregion


        #region 展示分类文本
        private ICommand _showCategoryWordCommand;
        public ICommand ShowCategoryWordCommand
        {
            get
            {
                if (_showCategoryWordCommand == null)
                {
                    // Shows the category word panel again after a category choice hid it.
                    _showCategoryWordCommand = new DelegateCommand(() =>
                    {
                        CategoryWordVisible = Visibility.Visible;
                    });
                }
                return _showCategoryWordCommand;
            }
        }
        #endregion


        #endregion





    }
}
