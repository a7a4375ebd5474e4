// Replacement of the vendor's API server: the seed data read from data.json, and the state that
// requests change, kept in memory only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using HttpService.Models.Response;

namespace ApiServer
{
    public class Data
    {
        public List<DataUser> users { get; set; }
        public List<SearchConditionItem> brands { get; set; }
        public List<GetAllCategoryListItem> albumCategories { get; set; }
        public List<CategoriesItemsItem> songCategories { get; set; }
        public List<DataAlbum> albums { get; set; }
        public List<DataMusicList> musiclists { get; set; }
        public DataHome home { get; set; }
        public List<GetSnapsHootItem> charts { get; set; }
        public List<MessageItem> messages { get; set; }
        public List<HotKeywordsItem> hotKeywords { get; set; }
        public List<VersionInfo> versions { get; set; }
        public List<DataPage> pages { get; set; }
    }

    public class DataUser
    {
        public int id { get; set; }
        public string sonySelectId { get; set; }
        public string userName { get; set; }
        public string userIcon { get; set; }
        public string phoneNo { get; set; }
        public string password { get; set; }
        public string email { get; set; }
        public int emailverified { get; set; }
    }

    public class DataAlbum
    {
        public int id { get; set; }
        public string name { get; set; }
        public string artist { get; set; }
        public string composer { get; set; }
        public string conductor { get; set; }
        public string player { get; set; }
        public int brandId { get; set; }
        public List<int> categoryIds { get; set; }
        public string releaseTime { get; set; }
        public string description { get; set; }
        /// <summary>
        /// The membership needed to stream it: 100 member, 200 PLUS member.
        /// </summary>
        public int grade { get; set; }
        public string format { get; set; }
        public string price { get; set; }
        public string icon { get; set; }
        public bool isHiRes { get; set; }
        public bool isPlus { get; set; }
        public bool isHot { get; set; }
        public string promotion { get; set; }
        public bool recommended { get; set; }
        /// <summary>
        /// Stream qualities, lowest first; the first is also the quality of a bought download.
        /// </summary>
        public List<DataRate> rates { get; set; }
        public List<DataCd> cds { get; set; }
    }

    public class DataRate
    {
        public int sampleRate { get; set; }
        public int sampleBit { get; set; }
        public override string ToString() => (sampleRate / 1000.0).ToString(CultureInfo.InvariantCulture) + "kHz/" + sampleBit + "bit";
    }

    public class DataCd
    {
        public string type { get; set; }
        public string workName { get; set; }
        public List<DataTrack> tracks { get; set; }
    }

    public class DataTrack
    {
        public int id { get; set; }
        public string name { get; set; }
        public string artist { get; set; }
        /// <summary>
        /// Seconds; the audio is a tone of this many seconds at the frequency tone (Hz).
        /// </summary>
        public int duration { get; set; }
        public double tone { get; set; }
        /// <summary>
        /// Plays counted before this server started; recorded plays are added to it in the charts.
        /// </summary>
        public int plays { get; set; }
        /// <summary>
        /// Absent: no free trial. 0: anyone may try it; 1: signed-in users only.
        /// </summary>
        public int? trial { get; set; }
        public bool recommended { get; set; }
        [IgnoreDataMember]
        public DataAlbum album { get; set; }
    }

    public class DataMusicList
    {
        public int id { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string icon { get; set; }
        public int categoryId { get; set; }
        public bool recommended { get; set; }
        public bool isHot { get; set; }
        public List<int> tracks { get; set; }
    }

    public class DataHome
    {
        public string[] layout { get; set; }
        public List<ItemsItem> topBanners { get; set; }
        /// <summary>
        /// The numbered slots (middleBannersN, commonColumnN), each under the key of its slot.
        /// </summary>
        public List<DataSection> sections { get; set; }
    }

    public class DataSection
    {
        public string key { get; set; }
        public string title { get; set; }
        public List<ItemsItem> items { get; set; }
    }

    public class DataPage
    {
        public string name { get; set; }
        public string title { get; set; }
        public List<string> body { get; set; }
    }

    /// <summary>
    /// A known user and everything the requests have changed for them.
    /// </summary>
    public class Account
    {
        public DataUser User;
        public List<int> Albums = new List<int>(), Tracks = new List<int>(), MusicLists = new List<int>();
        public List<Playlist> Playlists = new List<Playlist>();
        public HashSet<int> ReadMessages = new HashSet<int>(), DeletedMessages = new HashSet<int>();
        public int Grade;
        public DateTime MemberEnd;
        public bool Renewal;
        public List<Order> Orders = new List<Order>();
        public List<UserAvailableDiscountCouponsItem> Discounts = new List<UserAvailableDiscountCouponsItem>();
        public List<UserAvailableExperienceCouponsItem> Experiences = new List<UserAvailableExperienceCouponsItem>();
        public int Devices;
    }

    public class Playlist
    {
        public int Id;
        public string Name;
        public List<int> Tracks = new List<int>();
    }

    public class Order
    {
        public string OrderId;
        public int AlbumId;
        public DateTime Time;
    }

    public class Comment
    {
        public int Id;
        public string Title, Text;
        public Account By;
        public DateTime Time;
        public HashSet<int> ThumbsUp = new HashSet<int>();
    }

    public class Record
    {
        public string Kind, SonySelectId, What;
        public int Id;
        public DateTime Time;
    }
}
