/*
 * Defines the data shapes for service responses. Most top-level types pair a ResponseResult (code
 * and msg) with a content object, and content objects nest lists of item types several levels
 * deep. Nearly every member is an auto-property with a public getter and setter and no logic, so a
 * filled object holds only what was written into it. A few item types derive from Prism's
 * BindableBase and route selected setters through SetProperty, so bound views see those changes
 * after the object is built. The track name setter is the only one that rewrites its input: it
 * swaps characters that are invalid in file names or paths for spaces.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace HttpService.Models.Response
{
    /// <summary>
    /// A comment on one album. albumId and userId link it to the album and the author by number.
    /// createTime and state are kept as raw strings, so any date parsing or state check happens in
    /// the caller.
    /// </summary>
    public class GetPaidGoodsContentItemAlbumComment
    {
        public int id { get; set; }
        public int albumId { get; set; }
        public int userId { get; set; }
        public string title { get; set; }
        public string text { get; set; }
        public string state { get; set; }
        public string createTime { get; set; }
    }
    /// <summary>
    /// Full description of a purchased album. Many flags (deleted, hiRes, hasDiscount, fullAlbum,
    /// canBeDownLoad, partial) are typed as string rather than bool, so checks against them are
    /// string comparisons. price and discountPrice are also strings, while discount is an int.
    /// </summary>
    public class GetPaidGoodsContentAlbum
    {
        public int id { get; set; }
        public string name { get; set; }
        public string smallIcon { get; set; }
        public string largeIcon { get; set; }
        public string description { get; set; }
        public string pdf { get; set; }
        public int musicNum { get; set; }
        public string deleted { get; set; }
        public string hiRes { get; set; }
        public string format { get; set; }
        public string bitrate { get; set; }
        /// <summary>
        /// Spelled aritst here. SearchAllAlbumContentItem exposes a read-only aritst alias over its
        /// artist property, so both album shapes can be read through the same member name.
        /// </summary>
        public string aritst { get; set; }
        public int discount { get; set; }
        public string corporationId { get; set; }
        public string artistId { get; set; }
        public int orderCount { get; set; }
        public string hasDiscount { get; set; }
        public string fullAlbum { get; set; }
        public int newTracksCount { get; set; }
        public string canBeDownLoad { get; set; }
        public int couponId { get; set; }
        public string couponCode { get; set; }
        public string partial { get; set; }
        /// <summary>
        /// A List rather than an ObservableCollection, so adding or removing tracks after
        /// assignment raises no collection-change notification. Each entry's name has already had
        /// unsafe file-name characters replaced by its setter.
        /// </summary>
        public List<GetPaidGoodsContentAlbumTracksItem> tracks { get; set; }
        public string pdfs { get; set; }
        public string videos { get; set; }
        public string images { get; set; }
        public string albumCategories { get; set; }
        public string corp { get; set; }
        public int applePriceLevelId { get; set; }
        /// <summary>
        /// Nested price record. applePriceLevelId above is a separate int, and nothing here keeps
        /// it equal to applePriceLevel.id.
        /// </summary>
        public ApplePriceLevel applePriceLevel { get; set; }
        public string hiresFlag { get; set; }
        public string labels { get; set; }
        public int commentCount { get; set; }
        public string combinedAlbum { get; set; }
        public string createTime { get; set; }
        public string updateTime { get; set; }
        public string releaseTime { get; set; }
        public string price { get; set; }
        public string discountPrice { get; set; }
    }
    /// <summary>
    /// Price tier shared by albums and tracks. realPrice and priceLevel are strings, so any
    /// arithmetic on them needs parsing first.
    /// </summary>
    public class ApplePriceLevel
    {
        public int id { get; set; }
        public string productId { get; set; }
        public string productType { get; set; }
        public string priceLevel { get; set; }
        public string remarkToUser { get; set; }
        public string remarkToSelf { get; set; }
        public string createTime { get; set; }
        public string realPrice { get; set; }
    }
    /// <summary>
    /// One track inside a paid album. Only name carries logic; every other member is a plain
    /// auto-property.
    /// </summary>
    public class GetPaidGoodsContentAlbumTracksItem
    {
        /// <summary>
        /// Built per instance from both invalid-character sets of System.IO.Path. The field
        /// initializer runs before any constructor body or object initializer, so the name setter
        /// always sees it filled. A character present in both sets appears twice, which only
        /// repeats a replacement that finds nothing the second time.
        /// </summary>
        private string invalid = new string(System.IO.Path.GetInvalidFileNameChars()) + new string(System.IO.Path.GetInvalidPathChars());
        private string _name;
        public int id { get; set; }
        public string name
        {
            get { return _name; }
            set
            {
                // Null passes through unchanged and is stored as null, so readers of name must
                // still handle null.
                if (value != null)
                {
                    // Each invalid character is replaced one-for-one with a space, so the length
                    // is kept. For example, "Live/Remix" becomes "Live Remix", because '/' is in
                    // the invalid file-name set. The stored name then contains none of the
                    // characters Path reports as invalid.
                    foreach (var item in invalid)
                    {
                        // Replace returns a new string, so value is reassigned on each pass and
                        // the replacements accumulate before _name is written.
                        value = value.Replace(item.ToString(), " ");
                    }
                }
                _name = value;
            }
        }
        /// <summary>
        /// size is a double here, while SearchAllTrackContentItem.size is an int.
        /// </summary>
        public double size { get; set; }
        public string description { get; set; }
        public string icon { get; set; }
        public string duration { get; set; }
        public string downloadUrl { get; set; }
        public string auditionUrl { get; set; }
        public string deleted { get; set; }
        public string valid { get; set; }
        public int purchaseCount { get; set; }
        public string canBeDownLoad { get; set; }
        public string hasResource { get; set; }
        public int albumId { get; set; }
        public string acquistiontime { get; set; }
        public string newTrack { get; set; }
        public string isHot { get; set; }
        public int couponId { get; set; }
        public string couponCode { get; set; }
        public string albums { get; set; }
        public int applePriceLevelId { get; set; }
        public ApplePriceLevel applePriceLevel { get; set; }
        public string workName { get; set; }
        public string shortName { get; set; }
        public string purchasable { get; set; }
        public string price { get; set; }
        public string createTime { get; set; }
    }


    /// <summary>
    /// Wrapper for the list of experience coupons: result holds code and msg, and content.items
    /// holds the coupons.
    /// </summary>
    public class UserAvailableExperienceCoupons
    {
        public UserAvailableExperienceCouponsContent content { get; set; }
        public ResponseResult result { get; set; }
    }
    public class UserAvailableExperienceCouponsContent
    {
        public ObservableCollection<UserAvailableExperienceCouponsItem> items { get; set; }
    }
    public class UserAvailableExperienceCouponsItem
    {
        /// <summary>
        /// experienceDays is an int count; useEndDate and createdDate stay strings, so date
        /// handling is left to the reader.
        /// </summary>
        public int experienceDays { get; set; }
        public int couponId { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string useEndDate { get; set; }
        public string createdDate { get; set; }
    }

    /// <summary>
    /// Wrapper for a message list. content.list is an ObservableCollection, so views bound to it
    /// see messages being added or removed.
    /// </summary>
    public class InternalMessageList
    {

        public InternalMessageListContent content { get; set; }
        public ResponseResult result { get; set; }
    }

    public class InternalMessageListContent
    {

        public ObservableCollection<MessageItem> list { get; set; }
    }
    /// <summary>
    /// Message entry derived from BindableBase. Only status raises PropertyChanged, so setting
    /// status updates bound views, while changes to title, content, contentType or dialogStatus do
    /// not.
    /// </summary>
    public class MessageItem : Prism.Mvvm.BindableBase
    {
        private int _status;

        public string content { get; set; }
        public string time { get; set; }
        public string title { get; set; }
        public int status
        {
            get { return _status; }
            // SetProperty stores the value and raises PropertyChanged only when the value differs
            // from the current one, so assigning the same status twice notifies once.
            set { SetProperty(ref _status, value); }
        }
        public string contentType { get; set; }
        public int messageId { get; set; }
        public string contentId { get; set; }
        public int dialogStatus { get; set; }
    }

    /// <summary>
    /// Response whose content is a bare string rather than an object.
    /// </summary>
    public class MessageStatus
    {
        public string content { get; set; }
        public ResponseResult result { get; set; }
    }

    /// <summary>
    /// Status block shared by most wrappers. code is a string, so success tests compare text.
    /// </summary>
    public class ResponseResult
    {
        public string code { get; set; }
        public string msg { get; set; }
    }

    /// <summary>
    /// Combined search result with one paged block per kind: songlists, albums, tracks and artists.
    /// </summary>
    public class SearchAll
    {
        public ResponseResult result { get; set; }
        public SearchAllContent content { get; set; }
    }
    /// <summary>
    /// album and track notify through SetProperty, so a view bound to them updates when a new block
    /// is assigned. songlist and artist are plain auto-properties, so replacing them raises
    /// nothing.
    /// </summary>
    public class SearchAllContent : Prism.Mvvm.BindableBase
    {
        private SearchAllAlbum _album;
        private SearchAllTrack _track;
        public SearchAllSonglist songlist { get; set; }
        public SearchAllAlbum album { get { return _album; } set { SetProperty(ref _album, value); } }
        public SearchAllTrack track { get { return _track; } set { SetProperty(ref _track, value); } }
        public SearchAllArtist artist { get; set; }
    }
    /// <summary>
    /// Page envelope holding this page's entries in content. Its counts (totalElements, totalPages,
    /// numberOfElements, size, number) are ints, while first, last, firstPage and lastPage are
    /// strings, so tests on those compare text.
    /// </summary>
    public class SearchAllSonglist
    {
        public ObservableCollection<SearchAllSonglistContentItem> content { get; set; }
        public string firstPage { get; set; }
        public string lastPage { get; set; }
        public int totalElements { get; set; }
        public int totalPages { get; set; }
        public string last { get; set; }
        public string sort { get; set; }
        public int numberOfElements { get; set; }
        public string first { get; set; }
        public int size { get; set; }
        public int number { get; set; }
    }
    /// <summary>
    /// Songlist hit. musiclistId and name are read-only aliases of indexId and title, so the item
    /// can be read through those member names. To change them, set indexId or title.
    /// </summary>
    public class SearchAllSonglistContentItem
    {
        /// <summary>
        /// Read-only, with no setter, so the value comes only from indexId. For example, indexId 42
        /// reads back as musiclistId 42.
        /// </summary>
        public int musiclistId
        {
            get { return indexId; }
        }
        public string name
        {
            get { return title; }
        }
        public int indexId { get; set; }
        public string title { get; set; }
        public string icon { get; set; }
        public int num { get; set; }
        public string titlelight { get; set; }
        public string name_suggest { get; set; }
        public string hot { get; set; }
        public int status { get; set; }
        public string isHot { get; set; }
    }

    /// <summary>
    /// Same page envelope shape as SearchAllSonglist, holding album hits.
    /// </summary>
    public class SearchAllAlbum
    {
        public ObservableCollection<SearchAllAlbumContentItem> content { get; set; }
        public string firstPage { get; set; }
        public string lastPage { get; set; }
        public int totalElements { get; set; }
        public int totalPages { get; set; }
        public string last { get; set; }
        public string sort { get; set; }
        public int numberOfElements { get; set; }
        public string first { get; set; }
        public int size { get; set; }
        public int number { get; set; }
    }
    /// <summary>
    /// Album hit with several read-only aliases: id and albumId both return indexId, title returns
    /// name, aritst returns artist, and icon returns smallIcon. Each alias follows its source, so
    /// setting indexId to 7 makes id and albumId read 7 as well.
    /// </summary>
    public class SearchAllAlbumContentItem
    {
        public int id { 
            get { return indexId; } 
        }
        public int albumId 
        { 
            get { return indexId; } 
        }
        public int indexId { get; set; }
        public string name { get; set; }
        public string title
        {
            get { return name; }
        }
        public string nameQuery { get; set; }
        public string artist { get; set; }
        /// <summary>
        /// Matches the aritst spelling in GetPaidGoodsContentAlbum, so code that reads either album
        /// shape by that name gets the artist.
        /// </summary>
        public string aritst
        {
            get { return artist; }
        }
        public string artistQuery { get; set; }

        public string composer { get; set; }
        public string composerQuery { get; set; }
        public string player { get; set; }
        public string playerQuery { get; set; }
        public string conductor { get; set; }
        public string conductorQuery { get; set; }

        /// <summary>
        /// Alias of smallIcon; largeIcon is not used for it.
        /// </summary>
        public string icon
        {
            get { return smallIcon; }
        }
        public string smallIcon { get; set; }
        public string largeIcon { get; set; }
        public string description { get; set; }
        public string grades { get; set; }
        public string format { get; set; }
        public string formats { get; set; }
        public string bitRate { get; set; }
        public string corporation { get; set; }
        /// <summary>
        /// price, discount and corporationId are ints here, whereas GetPaidGoodsContentAlbum stores
        /// price and corporationId as strings.
        /// </summary>
        public int price { get; set; }
        public int discount { get; set; }
        public int corporationId { get; set; }
        public string promotion { get; set; }
        public int typeId { get; set; }
        public int grade { get; set; }
        public string deleted { get; set; }
        public int brandId { get; set; }
        public string brand { get; set; }
        public string brandQuery { get; set; }
        public string categoryname { get; set; }
        public string initial { get; set; }
        public int musicNum { get; set; }

        public string artistId { get; set; }
        public string pdf { get; set; }
        public int applePriceLevelId { get; set; }
        /// <summary>
        /// The light fields sit beside their plain counterparts (name, artist, promotion) as
        /// separate strings; nothing here derives one from the other.
        /// </summary>
        public string namelight { get; set; }
        public string artistlight { get; set; }
        public string promotionlight { get; set; }
        public string name_suggest { get; set; }
        public string segmented { get; set; }
        public string isHiRes { get; set; }
        public string releaseTime { get; set; }
        public string createTime { get; set; }
        public string updateTime { get; set; }
        public string isPlus { get; set; }
        public string isHot { get; set; }


    }

    /// <summary>
    /// Page envelope for track hits, with the same counts and string flags as the other search
    /// blocks.
    /// </summary>
    public class SearchAllTrack
    {
        public ObservableCollection<SearchAllTrackContentItem> content { get; set; }
        public string firstPage { get; set; }
        public string lastPage { get; set; }
        public int totalElements { get; set; }
        public int totalPages { get; set; }
        public string last { get; set; }
        public string sort { get; set; }
        public int numberOfElements { get; set; }
        public string first { get; set; }
        public int size { get; set; }
        public int number { get; set; }
    }
    /// <summary>
    /// Track hit. musicId is a read-only alias of indexId. isfollow is the only member that raises
    /// PropertyChanged, so toggling it updates a bound view, while the other members change
    /// silently.
    /// </summary>
    public class SearchAllTrackContentItem : Prism.Mvvm.BindableBase
    {
        private string _isfollow;
        public int musicId { get { return indexId; } }
        public int indexId { get; set; }
        public int albumId { get; set; }
        public string name { get; set; }
        public string artist { get; set; }
        public string duration { get; set; }
        public int price { get; set; }
        public string smallIcon { get; set; }
        public string format { get; set; }
        public string formats { get; set; }
        public string bitRate { get; set; }
        /// <summary>
        /// Three bitrate strings (bitRate, bbitrate, sbitRate) are kept independently; none is
        /// computed from another.
        /// </summary>
        public string bbitrate { get; set; }
        public string sbitRate { get; set; }
        public int corporationId { get; set; }
        public string promotion { get; set; }
        public int typeId { get; set; }
        public int grade { get; set; }
        public string grades { get; set; }
        public string deleted { get; set; }
        public int size { get; set; }
        public string description { get; set; }
        public string icon { get; set; }
        public string downloadUrl { get; set; }
        public string auditionUrl { get; set; }
        public string brand { get; set; }
        public string categoryname { get; set; }
        public int applePriceLevelId { get; set; }
        public string namelight { get; set; }
        public string artistlight { get; set; }
        public string name_suggest { get; set; }
        public string plus { get; set; }
        public string segmented { get; set; }
        /// <summary>
        /// Stored as a string rather than a bool, and it notifies only when the new string differs
        /// from the old one.
        /// </summary>
        public string isfollow { get { return _isfollow; } set { SetProperty(ref _isfollow, value); } }
        public string isHiRes { get; set; }
        public string isPlus { get; set; }
        public string isHot { get; set; }
    }
    /// <summary>
    /// Page envelope for artist hits.
    /// </summary>
    public class SearchAllArtist
    {
        public ObservableCollection<SearchAllArtistContentItem> content { get; set; }
        public string firstPage { get; set; }
        public string lastPage { get; set; }
        public int totalElements { get; set; }
        public int totalPages { get; set; }
        public string last { get; set; }
        public string sort { get; set; }
        public int numberOfElements { get; set; }
        public string first { get; set; }
        public int size { get; set; }
        public int number { get; set; }
    }
    /// <summary>
    /// Artist hit carrying indexId, name, iconUrl and introduction, with namelight and name_suggest
    /// as extra text fields.
    /// </summary>
    public class SearchAllArtistContentItem
    {

        public int indexId { get; set; }
        public string name { get; set; }

        public string iconUrl { get; set; }
        public string introduction { get; set; }

        public string deleted { get; set; }
        public string namelight { get; set; }
        public string name_suggest { get; set; }
    }

    /// <summary>
    /// Search filter options. result uses SearchConditionResult, a separate type with the same code
    /// and msg shape as ResponseResult. The two are not interchangeable, so code written for
    /// ResponseResult cannot take this one directly.
    /// </summary>
    public class SearchCondition
    {
        public SearchConditionResult result { get; set; }
        public SearchConditionContent content { get; set; }
    }
    /// <summary>
    /// Each filter dimension is its own list of id and name pairs, and the ids are strings here.
    /// </summary>
    public class SearchConditionContent
    {
        public ObservableCollection<SearchConditionItem> category { get; set; }
        public ObservableCollection<SearchConditionItem> brand { get; set; }
        public ObservableCollection<SearchConditionItem> grade { get; set; }
        public ObservableCollection<SearchConditionItem> format { get; set; }
        public ObservableCollection<SearchConditionItem> bitRate { get; set; }
    }
    public class SearchConditionResult
    {
        public string code { get; set; }
        public string msg { get; set; }
    }
    public class SearchConditionItem
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Suggestion response. Like SearchCondition, it has its own result type with code and msg.
    /// </summary>
    public class SearchSuggest
    {
        public SearchSuggestResult result { get; set; }
        public SearchSuggestContent content { get; set; }
    }
    public class SearchSuggestResult
    {
        public string code { get; set; }
        public string msg { get; set; }
    }
    public class SearchSuggestContent
    {
        /// <summary>
        /// Plain strings, one per suggestion.
        /// </summary>
        public ObservableCollection<string> suggest { get; set; }
    }

    /// <summary>
    /// Category tree two levels deep. content.items holds top-level entries and each entry's sub
    /// holds its children; both levels carry categoryId and parent as ints.
    /// </summary>
    public class SongCategories
    {
        public CategoriesContent content { get; set; }
        public ResponseResult result { get; set; }
    }

    public class CategoriesContent
    {
        public ObservableCollection<CategoriesItemsItem> items { get; set; }
    }

    public class CategoriesItemsItem
    {
        public int categoryId { get; set; }
        public int parent { get; set; }
        public string name { get; set; }
        public string icon { get; set; }
        public ObservableCollection<CategoriesSubItem> sub { get; set; }
    }

    public class CategoriesSubItem
    {
        public int categoryId { get; set; }
        public int parent { get; set; }
        public string name { get; set; }
        public string icon { get; set; }
    }

    /// <summary>
    /// Flat album category list: content.list holds entries with categoryId, name and icon.
    /// </summary>
    public class GetAlbumCategory
    {
        public AlbumCategoryContent content { get; set; }
        public ResponseResult result { get; set; }
    }
    public class AlbumCategoryListItem
    {
        public int categoryId { get; set; }
        public string name { get; set; }
        public string icon { get; set; }
    }

    public class AlbumCategoryContent
    {
        public ObservableCollection<AlbumCategoryListItem> list { get; set; }
    }

    /// <summary>
    /// Paged album comments. content.item holds the entries, with totalRow and totalPage as int
    /// totals.
    /// </summary>
    public class AlbumComment
    {
        public ResponseResult result { get; set; }
        public AlbumCommentContent content { get; set; }
    }
    public class AlbumCommentContent
    {
        public ObservableCollection<AlbumCommentContentItemItem> item { get; set; }
        public int totalRow { get; set; }
        public int totalPage { get; set; }
    }
    /// <summary>
    /// Comment entry. thumbUpCount and isThumbUp notify through SetProperty, so setting both
    /// updates bound views, while the text fields stay static.
    /// </summary>
    public class AlbumCommentContentItemItem : Prism.Mvvm.BindableBase
    {
        private int _thumbUpCount;
        /// <summary>
        /// A string flag rather than a bool, so comparisons against it are textual.
        /// </summary>
        private string _isThumbUp;

        public string content { get; set; }
        public string icon { get; set; }
        public string createTime { get; set; }
        public string title { get; set; }
        public int thumbUpCount
        {
            get { return _thumbUpCount; }
            set { SetProperty(ref _thumbUpCount, value); }
        }
        public string nickName { get; set; }
        public string isThumbUp { get { return _isThumbUp; } set { SetProperty(ref _isThumbUp, value); } }
        public int commentId { get; set; }
        public int grade { get; set; }
    }

    /// <summary>
    /// Three-level category tree: a list of categories, each with a sublist of groups, and each
    /// group with items carrying categoryId, name and icon.
    /// </summary>
    public class GetAllCategory
    {
        public ResponseResult result { get; set; }
        public GetAllCategoryContent content { get; set; }
    }
    public class GetAllCategoryContent
    {
        public ObservableCollection<GetAllCategoryListItem> list { get; set; }
    }
    public class GetAllCategoryListItem
    {
        public ObservableCollection<GetAllCategorySublistItem> sublist { get; set; }
        public string categoryName { get; set; }
        public int categoryId { get; set; }
    }
    public class GetAllCategorySublistItem
    {
        public string groupName { get; set; }
        public int groupId { get; set; }
        public ObservableCollection<GetAllCategorySubItems> items { get; set; }
    }
    public class GetAllCategorySubItems
    {
        public string name { get; set; }
        public string icon { get; set; }
        public int categoryId { get; set; }
    }

    /// <summary>
    /// Music grouped by category. content.items holds RecommendedMusiclistItem entries.
    /// </summary>
    public class GetMusicByCategory
    {
        public GetMusicByCategoryContent content { get; set; }
        public ResponseResult result { get; set; }
    }
    public class GetMusicByCategoryContent
    {
        public ObservableCollection<RecommendedMusiclistItem> items { get; set; }
    }

    /// <summary>
    /// Entries grouped by category. content.items holds one entry per category, and each has its
    /// own items list of music entries with album and artist text.
    /// </summary>
    public class GetSnapsHoot
    {
        public ResponseResult result { get; set; }
        public GetSnapsHootContent content { get; set; }
    }
    public class GetSnapsHootItemsItem
    {
        public string albumName { get; set; }
        /// <summary>
        /// no and prjNo are ints; isUp is a string flag.
        /// </summary>
        public int no { get; set; }
        public int musicId { get; set; }
        public string isUp { get; set; }
        public string artist { get; set; }
        public int prjNo { get; set; }
        public string name { get; set; }
        public string icon { get; set; }
        public int albumId { get; set; }
        public string promotion { get; set; }
    }
    public class GetSnapsHootItem
    {
        public string categoryIcon { get; set; }
        public string categoryName { get; set; }
        public ObservableCollection<GetSnapsHootItemsItem> items { get; set; }
        public int categoryId { get; set; }
    }
    public class GetSnapsHootContent
    {
        public ObservableCollection<GetSnapsHootItem> items { get; set; }
    }
    public class Home
    {
        public HomeContent content { get; set; }
        public ResponseResult result { get; set; }
    }
    /// <summary>
    /// Fixed set of named slots: one top banner block, fifteen middle banner blocks, recommended
    /// and latest blocks, three hot-music blocks, fifteen common columns, and layout as a string
    /// array. A slot stays null if nothing writes it.
    /// </summary>
    public class HomeContent
    {
        public TopBanners topBanners { get; set; }
        /// <summary>
        /// The fifteen middle slots use five classes (MiddleBanners and MiddleBanners2 through 5),
        /// each holding only an items list of ItemsItem. Sharing the same shape does not make them
        /// assignable to one another, so a MiddleBanners2 value cannot go where a MiddleBanners is
        /// expected.
        /// </summary>
        public MiddleBanners middleBanners1 { get; set; }
        public MiddleBanners2 middleBanners2 { get; set; }
        public MiddleBanners3 middleBanners3 { get; set; }
        public MiddleBanners4 middleBanners4 { get; set; }
        public MiddleBanners middleBanners5 { get; set; }
        public MiddleBanners middleBanners6 { get; set; }
        public MiddleBanners2 middleBanners7 { get; set; }
        public MiddleBanners3 middleBanners8 { get; set; }
        public MiddleBanners4 middleBanners9 { get; set; }
        public MiddleBanners5 middleBanners10 { get; set; }
        public MiddleBanners middleBanners11 { get; set; }
        public MiddleBanners middleBanners12 { get; set; }
        public MiddleBanners middleBanners13 { get; set; }
        public MiddleBanners middleBanners14 { get; set; }
        public MiddleBanners middleBanners15 { get; set; }
        public RecommendedMusiclist recommendedMusiclist { get; set; }
        public LatestReleaseAlbum latestReleaseAlbum { get; set; }
        public RecommendedAlbum recommendedAlbum { get; set; }
        public RecommendedMusic recommendedMusic { get; set; }
        public HotMusicSingle hotDayMusic { get; set; }
        public HotMusicSingle hotWeekMusic { get; set; }
        public HotMusicSingle hotMonthMusic { get; set; }
        /// <summary>
        /// All fifteen columns share CommonColumn: a title plus an items list of ItemsItem.
        /// </summary>
        public CommonColumn commonColumn1 { get; set; }
        public CommonColumn commonColumn2 { get; set; }
        public CommonColumn commonColumn3 { get; set; }
        public CommonColumn commonColumn4 { get; set; }
        public CommonColumn commonColumn5 { get; set; }
        public CommonColumn commonColumn6 { get; set; }
        public CommonColumn commonColumn7 { get; set; }
        public CommonColumn commonColumn8 { get; set; }
        public CommonColumn commonColumn9 { get; set; }
        public CommonColumn commonColumn10 { get; set; }
        public CommonColumn commonColumn11 { get; set; }
        public CommonColumn commonColumn12 { get; set; }
        public CommonColumn commonColumn13 { get; set; }
        public CommonColumn commonColumn14 { get; set; }
        public CommonColumn commonColumn15 { get; set; }

        /// <summary>
        /// A plain array rather than an observable collection, so changing its elements notifies no
        /// one.
        /// </summary>
        public string[] layout { get; set; }
    }
    public class TopBanners
    {
        public ObservableCollection<ItemsItem> items { get; set; }
    }
    public class MiddleBanners
    {
        public ObservableCollection<ItemsItem> items { get; set; }
    }

    public class MiddleBanners2
    {
        public ObservableCollection<ItemsItem> items { get; set; }
    }

    public class MiddleBanners3
    {
        public ObservableCollection<ItemsItem> items { get; set; }
    }

    public class MiddleBanners4
    {
        public ObservableCollection<ItemsItem> items { get; set; }
    }
    public class MiddleBanners5
    {
        public ObservableCollection<ItemsItem> items { get; set; }
    }
    /// <summary>
    /// Shared entry for banners and columns. contentId is an int, while content and type are
    /// strings.
    /// </summary>
    public class ItemsItem
    {
        public string name { get; set; }
        public string icon { get; set; }
        public string type { get; set; }
        public int contentId { get; set; }
        public string content { get; set; }
    }

    public class RecommendedMusiclist
    {
        public ObservableCollection<RecommendedItemsItem> items { get; set; }
    }
    /// <summary>
    /// isPlus, isHiRes and isHot are bools here, unlike the string flags on search hits, so code
    /// mixing the two shapes needs a conversion.
    /// </summary>
    public class RecommendedItemsItem
    {
        public int musiclistId { get; set; }
        public string icon { get; set; }
        public string title { get; set; }
        public bool isPlus { get; set; }
        public bool isHiRes { get; set; }
        public bool isHot { get; set; }
    }
    /// <summary>
    /// Latest releases carry categoryId and releaseTime beside the items. RecommendedAlbum reuses
    /// LatestItemsItem but holds only the list.
    /// </summary>
    public class LatestReleaseAlbum
    {
        public int categoryId { get; set; }
        public string releaseTime { get; set; }
        public ObservableCollection<LatestItemsItem> items { get; set; }
    }
    public class RecommendedAlbum
    {
        public ObservableCollection<LatestItemsItem> items { get; set; }
    }
    public class LatestItemsItem
    {
        public int albumId { get; set; }
        public string icon { get; set; }
        public string title { get; set; }
        public bool isPlus { get; set; }
        public bool isHiRes { get; set; }
        public bool isHot { get; set; }
        public string promotion { get; set; }
        public string artist { get; set; }
    }

    public class RecommendedMusic
    {
        public ObservableCollection<RecommendedMusicItemsItem> items { get; set; }
    }
    /// <summary>
    /// Hot-music block. Each item is a named category (categoryName) with its own musiclist of
    /// music entries.
    /// </summary>
    public class HotMusicSingle
    {
        public ObservableCollection<HotMusicSingleItemsItem> items { get; set; }
    }
    public class HotMusicSingleItemsItem
    {
        public string categoryName { get; set; }
        public ObservableCollection<RecommendedMusicItemsItem> musiclist { get; set; }
    }

    /// <summary>
    /// Music entry. name and artist are read-only aliases of title and subTitle, so the entry can
    /// be read by the same member names as a track hit. isfollow notifies through SetProperty.
    /// </summary>
    public class RecommendedMusicItemsItem : Prism.Mvvm.BindableBase
    {
        private string _isfollow;
        public int musicId { get; set; }
        public string icon { get; set; }
        public string title { get; set; }
        public string subTitle { get; set; }
        public string name
        {
            get { return title; }
        }
        public string artist
        {
            get { return subTitle; }
        }
        public int albumId { get; set; }
        public bool isPlus { get; set; }
        public string isfollow { get { return _isfollow; } set { SetProperty(ref _isfollow, value); } }
        public string promotion { get; set; }
        public bool isHiRes { get; set; }
        public bool isHot { get; set; }
    }

    /// <summary>
    /// Column with a title; its items use ItemsItem.
    /// </summary>
    public class CommonColumn
    {
        public string title { get; set; }
        public ObservableCollection<ItemsItem> items { get; set; }
    }
    /// <summary>
    /// Same members as ItemsItem, but declared as a separate type, so the two are not assignable to
    /// each other.
    /// </summary>
    public class CommonColumnItemsItem
    {
        public string name { get; set; }
        public string icon { get; set; }
        public string type { get; set; }
        public int contentId { get; set; }
        public string content { get; set; }
    }

    /// <summary>
    /// Category list of categoryId and name pairs, without an icon.
    /// </summary>
    public class AlbumCategory
    {
        public ObservableCollection<AlbumCategoryItemsItem> items { get; set; }
    }
    public class AlbumCategoryItemsItem
    {
        public int categoryId { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Wrapper pairing HotMusicContent with the ResponseResult status block.
    /// </summary>
    public class HotMusic
    {
        public HotMusicContent content { get; set; }
        public ResponseResult result { get; set; }
    }
}
