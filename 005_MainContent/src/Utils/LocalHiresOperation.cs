using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Prism.Events;
using SharedStructure.PubSubEvent;
using Utilities.SerializationHelper;

namespace MainContent.Utils
{
    /// <summary>
    /// 本地Hi-Res: scans the sync folders, reads the tags, groups the songs into albums, artists by
    /// initial and the A-Z / Z-A song lists, and saves or loads the result file. The bound
    /// collections are filled in place on the UI thread; Number holds the album, artist and song
    /// counts.
    /// </summary>
    public class LocalHiresOperation
    {
        #region nested types

        /// <summary>
        /// One local song. name is the song title (or the file name), title the performers shown
        /// in the song lists, artist the album artist the song is grouped under.
        /// </summary>
        [Serializable]
        public class MusicMeta
        {
            public string path { get; set; }
            public string name { get; set; }
            public string title { get; set; }
            public string artist { get; set; }
            public string album { get; set; }
            public string year { get; set; }
            public uint track { get; set; }
            /// <summary>
            /// The embedded cover picture, or null
            /// </summary>
            public byte[] imageData { get; set; }
        }

        /// <summary>
        /// A sorted song list; SerialNumberList holds the initials it contains, in list order.
        /// </summary>
        [Serializable]
        public class LocalHiresSingleSong
        {
            public ObservableCollection<MusicMeta> MusicList { get; set; } = new ObservableCollection<MusicMeta>();
            public ObservableCollection<string> SerialNumberList { get; set; } = new ObservableCollection<string>();
        }

        [Serializable]
        public class LocalHiresAlbum
        {
            public string name { get; set; }
            public string artist { get; set; }
            public string year { get; set; }
            public byte[] imageData { get; set; }
            public ObservableCollection<MusicMeta> MusicList { get; set; } = new ObservableCollection<MusicMeta>();
        }

        [Serializable]
        public class LocalHiresArtist
        {
            public string name { get; set; }
            public byte[] imageData { get; set; }
            public ObservableCollection<LocalHiresAlbum> AlbumList { get; set; } = new ObservableCollection<LocalHiresAlbum>();
        }

        /// <summary>
        /// The artists whose name starts with Initial ("A"-"Z", or "#")
        /// </summary>
        [Serializable]
        public class NameInitialArtist
        {
            public string Initial { get; set; }
            public ObservableCollection<LocalHiresArtist> ArtistList { get; set; } = new ObservableCollection<LocalHiresArtist>();
        }

        /// <summary>
        /// What "LocalHires.Sync" holds
        /// </summary>
        [Serializable]
        private class LocalHiresData
        {
            public List<LocalHiresAlbum> Albums;
            public List<NameInitialArtist> Artists;
            public List<LocalHiresAlbum> AlbumOrder;
            public List<MusicMeta> AtoZ;
            public List<MusicMeta> ZtoA;
            public List<int> Number;
        }

        #endregion

        /// <summary>
        /// Set by the view model to end a running scan; what was found so far is kept.
        /// </summary>
        public bool IsScanStop { get; set; }

        /// <summary>
        /// Whether the last scan (or load) found any song
        /// </summary>
        public bool hasLocalMusicFound { get; private set; }

        /// <summary>
        /// Scans the folders (and their subfolders) for files with the given extensions, then fills
        /// the collections on the UI thread; music found shows Local Hi-Res's red dot. Runs on a
        /// worker thread.
        /// </summary>
        public void ScanMusicFiles(ObservableCollection<string> folders, List<string> fileTypes,
            ObservableCollection<LocalHiresAlbum> albumList, ObservableCollection<NameInitialArtist> artistList,
            ObservableCollection<LocalHiresAlbum> albumOrderList, LocalHiresSingleSong alphabeticalList,
            LocalHiresSingleSong antiAlphabeticalList, ObservableCollection<int> number, IEventAggregator eventAggregator)
        {
            hasLocalMusicFound = false;
            var songs = new List<MusicMeta>();
            foreach (var folder in folders.ToList())
            {
                if (IsScanStop) break;
                ScanFolder(folder, fileTypes, songs);
            }
            hasLocalMusicFound = songs.Count > 0;
            Fill(Group(songs), albumList, artistList, albumOrderList, alphabeticalList, antiAlphabeticalList, number);
            if (hasLocalMusicFound)
                eventAggregator.GetEvent<RedDotShowEvent>().Publish(true);
        }

        /// <summary>
        /// Reads the saved result file into the collections and tells the page whether it holds music.
        /// </summary>
        public void LoadLocalHires(string file, ObservableCollection<LocalHiresAlbum> albumList,
            ObservableCollection<NameInitialArtist> artistList, ObservableCollection<LocalHiresAlbum> albumOrderList,
            LocalHiresSingleSong alphabeticalList, LocalHiresSingleSong antiAlphabeticalList,
            ObservableCollection<int> number, IEventAggregator eventAggregator)
        {
            var data = SerializationHelper.Deserialize(file, typeof(LocalHiresData)) as LocalHiresData;
            if (data == null) return;
            hasLocalMusicFound = data.AtoZ.Count > 0;
            Fill(data, albumList, artistList, albumOrderList, alphabeticalList, antiAlphabeticalList, number);
            eventAggregator.GetEvent<LocalMusicStringVisibilityEvent>().Publish(new bool[2] { hasLocalMusicFound, true });
        }

        public void SaveLocalHires(string file, ObservableCollection<LocalHiresAlbum> albumList,
            ObservableCollection<NameInitialArtist> artistList, ObservableCollection<LocalHiresAlbum> albumOrderList,
            LocalHiresSingleSong alphabeticalList, LocalHiresSingleSong antiAlphabeticalList, ObservableCollection<int> number)
        {
            var data = new LocalHiresData
            {
                Albums = albumList.ToList(),
                Artists = artistList.ToList(),
                AlbumOrder = albumOrderList.ToList(),
                AtoZ = alphabeticalList.MusicList.ToList(),
                ZtoA = antiAlphabeticalList.MusicList.ToList(),
                Number = number.ToList()
            };
            SerializationHelper.Serialize(data, file, FileMode.Create);
        }

        /// <summary>
        /// Writes an appSettings key of the program's .config file.
        /// </summary>
        public static void SaveConfig(string value, string key)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove(key);
            config.AppSettings.Settings.Add(key, value);
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        #region scan

        /// <summary>
        /// Walks the folder tree; folders that cannot be read are skipped.
        /// </summary>
        private void ScanFolder(string folder, List<string> fileTypes, List<MusicMeta> songs)
        {
            if (IsScanStop || string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return;
            try
            {
                foreach (var f in Directory.GetFiles(folder))
                {
                    if (IsScanStop) return;
                    if (fileTypes.Contains(Path.GetExtension(f).ToLower()))
                        songs.Add(ReadMeta(f));
                }
                foreach (var d in Directory.GetDirectories(folder))
                    ScanFolder(d, fileTypes, songs);
            }
            catch (Exception ex)
            {
                Utilities.LogHelper.LogHelper.Info(ex.Message);
            }
        }

        /// <summary>
        /// Reads the tags with TagLib; .dff (which TagLib does not read) through its ID3 chunk. A
        /// file without tags is named after itself, its album after its folder.
        /// </summary>
        private MusicMeta ReadMeta(string path)
        {
            TagLib.Tag tag = null;
            try
            {
                if (Path.GetExtension(path).ToLower() == ".dff")
                    tag = ReadDffTag(path);
                else
                    using (var file = TagLib.File.Create(path))
                        tag = file.Tag;
            }
            catch (Exception ex)
            {
                Utilities.LogHelper.LogHelper.Info(path + " " + ex.Message);
            }
            var artist = tag == null ? null : (tag.FirstAlbumArtist ?? tag.FirstPerformer);
            var performers = tag == null ? null : tag.JoinedPerformers;
            var picture = tag == null || tag.Pictures == null || tag.Pictures.Length == 0 ? null : tag.Pictures[0].Data.Data;
            return new MusicMeta
            {
                path = path,
                name = NotEmpty(tag?.Title, Path.GetFileNameWithoutExtension(path)),
                title = NotEmpty(performers, NotEmpty(artist, UnknownArtist)),
                artist = NotEmpty(artist, NotEmpty(performers, UnknownArtist)),
                album = NotEmpty(tag?.Album, Path.GetFileName(Path.GetDirectoryName(path))),
                year = tag == null || tag.Year == 0 ? string.Empty : tag.Year.ToString(),
                track = tag == null ? 0 : tag.Track,
                imageData = picture
            };
        }

        private const string UnknownArtist = "未知歌手";

        private static string NotEmpty(string s, string fallback)
        {
            return string.IsNullOrWhiteSpace(s) ? fallback : s.Trim();
        }

        /// <summary>
        /// DSDIFF: "FRM8", 8-byte size, "DSD ", then chunks of 4-byte id and 8-byte big-endian size.
        /// The tag, if any, is the ID3v2 data of the "ID3 " chunk.
        /// </summary>
        private static TagLib.Tag ReadDffTag(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                if (ChunkId(reader) != "FRM8") return null;
                ReadSize(reader);
                if (ChunkId(reader) != "DSD ") return null;
                while (reader.BaseStream.Length - reader.BaseStream.Position >= 12)
                {
                    var id = ChunkId(reader);
                    var size = ReadSize(reader);
                    if (id == "ID3 ")
                        return new TagLib.Id3v2.Tag(new TagLib.ByteVector(reader.ReadBytes((int)size)));
                    // Chunks are padded to an even length.
                    reader.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
                }
            }
            return null;
        }

        private static string ChunkId(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }

        private static long ReadSize(BinaryReader reader)
        {
            long size = 0;
            foreach (var b in reader.ReadBytes(8))
                size = (size << 8) | b;
            return size;
        }

        #endregion

        #region group

        /// <summary>
        /// Albums (by album name and artist) in the order found; the same albums sorted by name for
        /// the by-album song list; artists by initial; songs A-Z and Z-A.
        /// </summary>
        private static LocalHiresData Group(List<MusicMeta> songs)
        {
            var albums = new List<LocalHiresAlbum>();
            foreach (var g in songs.GroupBy(s => s.album + "\n" + s.artist))
            {
                var first = g.First();
                var album = new LocalHiresAlbum { name = first.album, artist = first.artist, year = first.year };
                album.imageData = g.Select(s => s.imageData).FirstOrDefault(i => i != null);
                foreach (var s in g.OrderBy(s => s.track).ThenBy(s => s.name))
                {
                    // Songs sharing the album's picture share its bytes, in memory and in the file.
                    if (s.imageData != null && album.imageData != null && s.imageData.SequenceEqual(album.imageData))
                        s.imageData = album.imageData;
                    album.MusicList.Add(s);
                }
                albums.Add(album);
            }

            var artists = new List<NameInitialArtist>();
            foreach (var g in albums.GroupBy(a => a.artist).OrderBy(g => InitialKey(g.Key), StringComparer.Ordinal).ThenBy(g => g.Key))
            {
                var initial = Initial(g.Key);
                var group = artists.FirstOrDefault(a => a.Initial == initial);
                if (group == null)
                {
                    group = new NameInitialArtist { Initial = initial };
                    artists.Add(group);
                }
                var artist = new LocalHiresArtist { name = g.Key, imageData = g.Select(a => a.imageData).FirstOrDefault(i => i != null) };
                foreach (var a in g) artist.AlbumList.Add(a);
                group.ArtistList.Add(artist);
            }

            var az = songs.OrderBy(s => InitialKey(s.name), StringComparer.Ordinal).ThenBy(s => s.name).ToList();
            var za = Enumerable.Reverse(az).ToList();
            return new LocalHiresData
            {
                Albums = albums,
                Artists = artists,
                AlbumOrder = albums.OrderBy(a => InitialKey(a.name), StringComparer.Ordinal).ThenBy(a => a.name).ToList(),
                AtoZ = az,
                ZtoA = za,
                Number = new List<int> { albums.Count, artists.Sum(a => a.ArtistList.Count), songs.Count }
            };
        }

        /// <summary>
        /// Fills the bound collections in place on the UI thread.
        /// </summary>
        private static void Fill(LocalHiresData data, ObservableCollection<LocalHiresAlbum> albumList,
            ObservableCollection<NameInitialArtist> artistList, ObservableCollection<LocalHiresAlbum> albumOrderList,
            LocalHiresSingleSong alphabeticalList, LocalHiresSingleSong antiAlphabeticalList, ObservableCollection<int> number)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                data.Albums.ForEach(albumList.Add);
                data.Artists.ForEach(artistList.Add);
                data.AlbumOrder.ForEach(albumOrderList.Add);
                FillSongs(data.AtoZ, alphabeticalList);
                FillSongs(data.ZtoA, antiAlphabeticalList);
                for (int i = 0; i < 3; i++)
                    number[i] = data.Number[i];
            });
        }

        private static void FillSongs(List<MusicMeta> songs, LocalHiresSingleSong list)
        {
            foreach (var s in songs)
            {
                list.MusicList.Add(s);
                var initial = Initial(s.name);
                if (!list.SerialNumberList.Contains(initial))
                    list.SerialNumberList.Add(initial);
            }
        }

        /// <summary>
        /// Sort key: the initial, with "#" after "Z" when compared ordinally
        /// </summary>
        private static string InitialKey(string name)
        {
            var i = Initial(name);
            return i == "#" ? "[" : i;
        }

        /// <summary>
        /// "A"-"Z" for a name starting with a Latin letter or a common Chinese character (its pinyin
        /// initial, from the GB2312 level-1 table, which is in pinyin order); otherwise "#".
        /// </summary>
        private static string Initial(string name)
        {
            if (string.IsNullOrEmpty(name)) return "#";
            char c = name[0];
            if (c < 128)
                return char.IsLetter(c) ? char.ToUpper(c).ToString() : "#";
            byte[] b;
            try
            {
                b = Encoding.GetEncoding("GB2312").GetBytes(c.ToString());
            }
            catch (Exception)
            {
                return "#";
            }
            if (b.Length != 2) return "#";
            int code = b[0] * 256 + b[1];
            for (int i = PinyinStarts.Length - 1; i >= 0; i--)
            {
                if (code >= PinyinStarts[i])
                    return code < 0xD7FA ? PinyinLetters[i].ToString() : "#";
            }
            return "#";
        }

        // First GB2312 code of each pinyin initial (no word starts with I, U or V).
        private static readonly int[] PinyinStarts =
        {
            0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8,
            0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1
        };
        private const string PinyinLetters = "ABCDEFGHJKLMNOPQRSTWXYZ";

        #endregion
    }
}
