/*
 * Builds, once, the full table of server endpoint addresses used by the HTTP service, along with
 * four fixed key strings and a set of request status codes. The static constructor first assigns
 * the key fields from literals. It then finds an embedded XML resource in this same assembly,
 * loads it, and reads one child element of AppSettings for each address. Every endpoint field is
 * the BusinessServerAddress text joined directly to the trimmed text of its own element, so the
 * base address must be read first. Any failure while finding or reading the resource is logged and
 * swallowed, so callers must cope with address fields that stay null.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using Utilities.LogHelper;

namespace HttpService
{
    public static class Constant
    {
        /// <summary>
        /// Trimmed text of AppSettings/BusinessServerAddress, used unchanged as the prefix of every
        /// address below. It is assigned first, so if this element is missing, every endpoint field
        /// stays null.
        /// </summary>
        public static readonly string BusinessServerAddress;
        /// <summary>
        /// Read from the GetSegments element, not from an element named after the field.
        /// </summary>
        public static readonly string SegmentsAddress;
        /// <summary>
        /// From here down to the key fields, each field is null until the constructor gets past its
        /// own lookup without an earlier failure.
        /// </summary>
        public static readonly string GetHome;
        public static readonly string GetAlbumDetail;
        public static readonly string GetAlbumRecommended;
        public static readonly string GetAlbumNewRelease;
        public static readonly string GetHotMusic;
        public static readonly string GetRecommendedMusicList;
        public static readonly string GetCategories;
        public static readonly string GetByCategory;
        public static readonly string GetAlbumCategory;
        public static readonly string GetSingleDetail;
        public static readonly string GetSnapsHoot;
        public static readonly string GetAllCategory;
        public static readonly string GetAlbumComment;
        public static readonly string SaveAlbumComment;
        public static readonly string LogInPhone;
        public static readonly string LogInMode;
        public static readonly string GetMusicListDetail;
        public static readonly string GetMusicListComment;
        public static readonly string SaveMusicListComment;
        public static readonly string SaveRankingComment;
        public static readonly string GetRankingComment;
        public static readonly string AlbumCommentThumbUp;
        public static readonly string MusicListCommentThumbUp;
        public static readonly string RankingCommentThumbUp;
        public static readonly string GetHotKeywords;
        public static readonly string GetCollectedAlbum;
        public static readonly string AlbumFollow;
        public static readonly string AlbumRemoveFollow;
        public static readonly string GetCollectedSingleSong;
        public static readonly string MusicFollow;
        public static readonly string MusicRemoveFollow;
        public static readonly string GetCollectedSongMenu;
        public static readonly string MusicListFollow;
        public static readonly string MusicListRemoveFollow;
        public static readonly string GetAlbumByCategory;
        public static readonly string SearchEs;
        public static readonly string GetAlbumBrand;
        public static readonly string GetUserPlayList;
        public static readonly string GetUserPlaylistDetail;
        public static readonly string SaveUserPlaylist;
        public static readonly string DeleteUserPlaylist;
        public static readonly string GetBasicInfo;
        public static readonly string GetInternalMessageList;
        public static readonly string NotifyMessageRead;
        public static readonly string NotifyMessageDeleted;
        public static readonly string LogInDevice;
        public static readonly string GetVersion;
        public static readonly string SearchCondition;
        /// <summary>
        /// HelpUrl, AboutUsUrl and LawUrl are read from elements named Help, AboutUs and Law,
        /// without the Url suffix, while WeixinUrl reads an element that keeps the suffix.
        /// </summary>
        public static readonly string HelpUrl;
        public static readonly string AboutUsUrl;
        public static readonly string LawUrl;
        public static readonly string WeixinUrl;
        public static readonly string BuyMember;
        public static readonly string GetUserAvailableDiscountCoupons;
        public static readonly string GetUserAvailableExperienceCoupons;
        public static readonly string SearchSuggest;
        public static readonly string ExchangeCoupon;
        public static readonly string ActivateExperienceCoupon;
        public static readonly string FreeTrail;
        public static readonly string FeedBack;
        public static readonly string Regist;
        public static readonly string FreeTrailDetail;
        public static readonly string FreeTrailGetSegment;
        public static readonly string PutMusicRecord;
        public static readonly string PutClickRecord;
        public static readonly string PutPageViewRecord;
        public static readonly string DeleteUserTrack;
        public static readonly string BoughtAlbum;
        public static readonly string BoughtAlbumDetail;
        public static readonly string Renewal;
        /// <summary>
        /// These four fields are set from literals in the constructor, before the try block, so
        /// they hold values even when reading the XML fails; none of them is taken from the
        /// resource.
        /// </summary>
        public static readonly string Hmac;
        public static readonly string MainKey;
        public static readonly string SegmentKey;
        public static readonly string SegmentIv;

        /// <summary>
        /// Unlike the fields above, these are compile-time constants, so their numbers are copied
        /// into calling assemblies at build time, and changing one means those callers must be
        /// rebuilt.
        /// </summary>
        public static class WebRequest
        {
            public const int Success = 0;
            public const int Faild = 300;
            public const int OverTimer = 310;
        }

        /// <summary>
        /// Runs once, before the first access to a static field of Constant. Exceptions raised
        /// while reading the configuration are caught and logged, so they do not surface as a type
        /// initialization failure; the fields after the failing step are simply left unassigned.
        /// </summary>
        static Constant()
        {
            Hmac = "HMAC_KEY_PLACEHOLDER";
            MainKey = "MAIN_KEY_PLACEHOLDER";
            SegmentKey = "SEGMENT_KEY_PLACEHOLDER";
            SegmentIv = "SEGMENT_IV_PLACEHOLDER";
            try
            {
                // Searches the resources of the assembly that contains this code, not those of
                // whichever assembly calls it.
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                string[] strArray = executingAssembly.GetManifestResourceNames();
                string name = null;
                // Matching on a substring finds the resource whatever namespace and folder prefix
                // its manifest name carries; if several names match, the first one listed wins,
                // and if none match, name stays null.
                foreach (string str in strArray)
                {
                    // String.Contains compares ordinally and is case-sensitive, so a resource
                    // whose name differs only in letter case is not found.
                    if (str.Contains(".HttpConnection.xml"))
                    {
                        name = str;
                        break;
                    }
                }
                // With name still null, GetManifestResourceStream throws, which jumps to the catch
                // with every address field still null.
                Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(name);
                XmlDocument doc = new XmlDocument();
                // The using block disposes the resource stream once Load has read it; the
                // XmlDocument keeps the parsed tree, so the stream is not needed after this point.
                using (manifestResourceStream)
                {
                    // Load parses the whole stream and throws on malformed XML, which the catch
                    // handles like any other failure.
                    doc.Load(manifestResourceStream);
                }

                // These paths are relative to the document node, so the root element must be
                // AppSettings. SelectSingleNode returns null for a missing element, and reading
                // InnerText on that null throws, which stops the whole sequence at that field.
                BusinessServerAddress = doc.SelectSingleNode("AppSettings/BusinessServerAddress").InnerText.Trim();
                // Addresses are joined by plain concatenation with no separator added. For
                // example, a base of "srv" and element text " /segments " give "srv/segments", so
                // any slash must already be in the XML text.
                SegmentsAddress = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetSegments").InnerText.Trim();
                GetHome = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetHome").InnerText.Trim();
                GetAlbumDetail = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetAlbumDetail").InnerText.Trim();
                GetAlbumRecommended = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetAlbumRecommended").InnerText.Trim();
                GetAlbumNewRelease = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetAlbumNewRelease").InnerText.Trim();
                GetHotMusic = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetHotMusic").InnerText.Trim();
                GetRecommendedMusicList = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetRecommendedMusicList").InnerText.Trim();
                GetCategories = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetCategories").InnerText.Trim();
                GetByCategory = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetByCategory").InnerText.Trim();
                GetAlbumCategory = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetAlbumCategory").InnerText.Trim();
                GetSingleDetail = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetSingleDetail").InnerText.Trim();
                // Assignment order here, and for LogInMode below, differs from declaration order.
                // This only matters on failure, because the fields assigned before the failing
                // lookup keep their values.
                GetAllCategory = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetAllCategory").InnerText.Trim();
                GetSnapsHoot = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetSnapsHoot").InnerText.Trim();
                GetAlbumComment = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetAlbumComment").InnerText.Trim();
                SaveAlbumComment = BusinessServerAddress + doc.SelectSingleNode("AppSettings/SaveAlbumComment").InnerText.Trim();
                LogInMode = BusinessServerAddress+doc.SelectSingleNode("AppSettings/LogInMode").InnerText.Trim();
                LogInPhone = BusinessServerAddress + doc.SelectSingleNode("AppSettings/LogInPhone").InnerText.Trim();
                GetMusicListDetail = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetMusicListDetail").InnerText.Trim();
                GetMusicListComment = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetMusicListComment").InnerText.Trim();
                SaveMusicListComment = BusinessServerAddress + doc.SelectSingleNode("AppSettings/SaveMusicListComment").InnerText.Trim();
                SaveRankingComment = BusinessServerAddress + doc.SelectSingleNode("AppSettings/SaveRankingComment").InnerText.Trim();
                GetRankingComment = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetRankingComment").InnerText.Trim();
                AlbumCommentThumbUp = BusinessServerAddress + doc.SelectSingleNode("AppSettings/AlbumCommentThumbUp").InnerText.Trim();
                MusicListCommentThumbUp = BusinessServerAddress + doc.SelectSingleNode("AppSettings/MusicListCommentThumbUp").InnerText.Trim();
                RankingCommentThumbUp = BusinessServerAddress + doc.SelectSingleNode("AppSettings/RankingCommentThumbUp").InnerText.Trim();
                GetHotKeywords = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetHotKeywords").InnerText.Trim();
                GetCollectedAlbum = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetCollectedAlbum").InnerText.Trim();
                GetCollectedSingleSong = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetCollectedSingleSong").InnerText.Trim();
                GetCollectedSongMenu = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetCollectedSongMenu").InnerText.Trim();
                AlbumFollow = BusinessServerAddress + doc.SelectSingleNode("AppSettings/AlbumFollow").InnerText.Trim();
                AlbumRemoveFollow = BusinessServerAddress + doc.SelectSingleNode("AppSettings/AlbumRemoveFollow").InnerText.Trim();
                MusicFollow = BusinessServerAddress + doc.SelectSingleNode("AppSettings/MusicFollow").InnerText.Trim();
                MusicRemoveFollow = BusinessServerAddress + doc.SelectSingleNode("AppSettings/MusicRemoveFollow").InnerText.Trim();
                MusicListFollow = BusinessServerAddress + doc.SelectSingleNode("AppSettings/MusicListFollow").InnerText.Trim();
                MusicListRemoveFollow = BusinessServerAddress + doc.SelectSingleNode("AppSettings/MusicListRemoveFollow").InnerText.Trim();
                GetAlbumByCategory = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetAlbumByCategory").InnerText.Trim();
                SearchEs = BusinessServerAddress + doc.SelectSingleNode("AppSettings/SearchEs").InnerText.Trim();
                GetAlbumBrand = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetAlbumBrand").InnerText.Trim();
                GetUserPlayList = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetUserPlayList").InnerText.Trim();
                GetUserPlaylistDetail = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetUserPlaylistDetail").InnerText.Trim();
                SaveUserPlaylist = BusinessServerAddress + doc.SelectSingleNode("AppSettings/SaveUserPlaylist").InnerText.Trim();
                DeleteUserPlaylist = BusinessServerAddress + doc.SelectSingleNode("AppSettings/DeleteUserPlaylist").InnerText.Trim();
                GetBasicInfo = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetBasicInfo").InnerText.Trim();
                GetInternalMessageList = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetInternalMessageList").InnerText.Trim();
                NotifyMessageRead = BusinessServerAddress + doc.SelectSingleNode("AppSettings/NotifyMessageRead").InnerText.Trim();
                NotifyMessageDeleted = BusinessServerAddress + doc.SelectSingleNode("AppSettings/NotifyMessageDeleted").InnerText.Trim();
                LogInDevice = BusinessServerAddress + doc.SelectSingleNode("AppSettings/LogInDevice").InnerText.Trim();
                GetVersion = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetVersion").InnerText.Trim();
                SearchCondition = BusinessServerAddress + doc.SelectSingleNode("AppSettings/SearchCondition").InnerText.Trim();
                HelpUrl = BusinessServerAddress + doc.SelectSingleNode("AppSettings/Help").InnerText.Trim();
                AboutUsUrl = BusinessServerAddress + doc.SelectSingleNode("AppSettings/AboutUs").InnerText.Trim();
                LawUrl = BusinessServerAddress + doc.SelectSingleNode("AppSettings/Law").InnerText.Trim();
                WeixinUrl = BusinessServerAddress + doc.SelectSingleNode("AppSettings/WeixinUrl").InnerText.Trim();
                BuyMember = BusinessServerAddress + doc.SelectSingleNode("AppSettings/BuyMember").InnerText.Trim();
                GetUserAvailableDiscountCoupons = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetUserAvailableDiscountCoupons").InnerText.Trim();
                GetUserAvailableExperienceCoupons = BusinessServerAddress + doc.SelectSingleNode("AppSettings/GetUserAvailableExperienceCoupons").InnerText.Trim();
                ExchangeCoupon = BusinessServerAddress + doc.SelectSingleNode("AppSettings/ExchangeCoupon").InnerText.Trim();
                ActivateExperienceCoupon = BusinessServerAddress + doc.SelectSingleNode("AppSettings/ActivateExperienceCoupon").InnerText.Trim();
                SearchSuggest = BusinessServerAddress + doc.SelectSingleNode("AppSettings/SearchSuggest").InnerText.Trim();
                FreeTrail = BusinessServerAddress + doc.SelectSingleNode("AppSettings/FreeTrail").InnerText.Trim();
                FeedBack = BusinessServerAddress + doc.SelectSingleNode("AppSettings/FeedBack").InnerText.Trim();
                Regist = BusinessServerAddress + doc.SelectSingleNode("AppSettings/Regist").InnerText.Trim();
                FreeTrailDetail = BusinessServerAddress + doc.SelectSingleNode("AppSettings/FreeTrailDetail").InnerText.Trim();
                FreeTrailGetSegment = BusinessServerAddress + doc.SelectSingleNode("AppSettings/FreeTrailGetSegment").InnerText.Trim();
                PutMusicRecord = BusinessServerAddress + doc.SelectSingleNode("AppSettings/PutMusicRecord").InnerText.Trim();
                PutClickRecord = BusinessServerAddress + doc.SelectSingleNode("AppSettings/PutClickRecord").InnerText.Trim();
                PutPageViewRecord = BusinessServerAddress + doc.SelectSingleNode("AppSettings/PutPageViewRecord").InnerText.Trim();
                DeleteUserTrack = BusinessServerAddress + doc.SelectSingleNode("AppSettings/DeleteUserTrack").InnerText.Trim();
                BoughtAlbum = BusinessServerAddress + doc.SelectSingleNode("AppSettings/BoughtAlbum").InnerText.Trim();
                BoughtAlbumDetail = BusinessServerAddress + doc.SelectSingleNode("AppSettings/BoughtAlbumDetail").InnerText.Trim();
                // Final lookup; once this line completes, every address field has been set.
                Renewal = BusinessServerAddress + doc.SelectSingleNode("AppSettings/Renewal").InnerText.Trim();
            }
            catch (Exception ex)
            {
                // Records the exception and its stack trace. Nothing is rethrown and no default
                // values are filled in, so code that reads an unset field gets null.
                LogHelper.Error(ex);
                LogHelper.Info(ex.StackTrace);
            }
        }
    }
}
