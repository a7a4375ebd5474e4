/*
 * Single track detail response: SingleDetail wraps a result, a SingleDetailContent and a
 * contentEncryption flag. The content carries track metadata, category entries and raw playModels.
 * Its models property derives selectable entries from the streaming play models, each pairing
 * indexId with a combined format and bitrate label. SingleDetailCorporation declares no members.
 */
using Prism.Events;
using System;
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    /// <summary>
    /// SingDetailPlayModels
    /// </summary>
    public class SingDetailPlayModels
    {
        public int indexId { get; set; }
        public string combboxItem { get; set; }
    }

    /// <summary>
    /// SingleDetailPlayModelsItem
    /// </summary>
    public class SingleDetailPlayModelsItem
    {
        public string selected { get; set; }
        /// <summary>
        /// indexId is copied unchanged into the SingDetailModels entry that models builds from this
        /// item.
        /// </summary>
        public int indexId { get; set; }
        public int albumId { get; set; }
        public string bitrate { get; set; }
        public int musicId { get; set; }
        public string permission { get; set; }
        public string format { get; set; }
        public string type { get; set; }
        public string size { get; set; }
    }



    /// <summary>
    /// SingleDetailCorporation
    /// </summary>
    public class SingleDetailCorporation
    {
    }

    /// <summary>
    /// One selectable entry built by SingleDetailContent.models: indexId comes from the source play
    /// model, and combboxItem is the format, a vertical bar, then the bitrate.
    /// </summary>
    public class SingDetailModels
    {
        public int indexId { get; set; }
        public string combboxItem { get; set; }
    }
    /// <summary>
    /// SingleDetailContent
    /// </summary>
    public class SingleDetailContent
    {
        public string encrypcontent { get; set; }
        public string albumName { get; set; }
        public string singer { get; set; }
        public string composer { get; set; }
        public object icon { get; set; }
        public int albumId { get; set; }
        public string description { get; set; }
        public string bitrate { get; set; }
        /// <summary>
        /// Raw play model entries; models reads this collection and keeps only the entries whose
        /// type is streaming.
        /// </summary>
        public ObservableCollection<SingleDetailPlayModelsItem> playModels { get; set; }
        /// <summary>
        /// Rebuilt into a fresh collection on every read, so edits to the returned collection are
        /// not kept, and nothing notifies bound views when playModels changes.
        /// </summary>
        public ObservableCollection<SingDetailModels> models
        {

            get
            {
                ObservableCollection<SingDetailModels> _models = new ObservableCollection<SingDetailModels>();

                // A null playModels yields an empty collection instead of throwing in the loop
                // below.
                if (playModels == null)
                {
                    return _models;
                }


                foreach (var pmItem in playModels)
                {
                    // Exact, case-sensitive match, so entries whose type is Streaming, another
                    // value or null are skipped.
                    if (pmItem.type == "streaming")
                    {
                        // Example: format flac and bitrate 320 give flac|320; a null part becomes
                        // empty, so a null format gives |320.
                        SingDetailModels smItem = new SingDetailModels()
                        {
                            indexId = pmItem.indexId,
                            combboxItem = pmItem.format + "|" + pmItem.bitrate
                        };
                        _models.Add(smItem);
                    }
                }
                return _models;
            }
            // Assigned values are discarded, because the getter always rebuilds the list from
            // playModels.
            set
            { }
        }
        public DateTime startTime { get; set; }
        public int hasComment { get; set; }
        public string grand { get; set; }
        public string conductor { get; set; }
        public ObservableCollection<string> listRate { get; set; }
        public string musicName { get; set; }
        public int duration { get; set; }
        public int isFollow { get; set; }
        public SingleDetailCorporation Corporation { get; set; }
        public int musicId { get; set; }
        public double size { get; set; }
        public string releaseTime { get; set; }
        public ObservableCollection<SingleDetailListCaItem> listCa { get; set; }
        public ObservableCollection<string> listFormat { get; set; }
        public string player { get; set; }
    }

    /// <summary>
    /// Category entry of listCa, holding the category type, name and id.
    /// </summary>
    public class SingleDetailListCaItem
    {
        public string categoryType { get; set; }
        public string categoryName { get; set; }
        public int categoryId { get; set; }
    }

    public class SingleDetail
    {
        public ResponseResult result { get; set; }
        public SingleDetailContent content { get; set; }
        public Boolean contentEncryption { get; set; }
    }
}
