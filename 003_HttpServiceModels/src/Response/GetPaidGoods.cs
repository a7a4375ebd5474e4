/*
 * A purchased-goods reply with paging. The items sit two levels down, at content.page.content,
 * beside the page metadata. Each item pairs an album and its album comment with order id, goods
 * type, acquisition time and paid and downloaded track counts.
 */
using System.Collections.Generic;

namespace HttpService.Models.Response
{
    public class GetPaidGoods
    {
        public ResponseResult result { get; set; }
        public GetPaidGoodsContent content { get; set; }
    }

    public class GetPaidGoodsContent
    {
        public GetPaidGoodsContentPage page { get; set; }
    }

    /// <summary>
    /// Page metadata travels with the items. totalElements, totalPages, numberOfElements, size and
    /// number are ints, while first, last, firstPage and lastPage are strings, so callers must
    /// compare text to detect the first or last page.
    /// </summary>
    public class GetPaidGoodsContentPage
    {
        /// <summary>
        /// A plain List, so it holds one page of items and does not notify bound views of changes.
        /// </summary>
        public List<GetPaidGoodsContentItem> content { get; set; }
        public string firstPage { get; set; }
        public string lastPage { get; set; }
        public string last { get; set; }
        public int totalElements { get; set; }
        public int totalPages { get; set; }
        public int numberOfElements { get; set; }
        public string first { get; set; }
        public int size { get; set; }
        public int number { get; set; }
    }

    public class GetPaidGoodsContentItem
    {
        public GetPaidGoodsContentItemAlbumComment albumComment { get; set; }
        /// <summary>
        /// paidTraksCount and downTraksCount are the key names used for these counts and stay as
        /// spelled.
        /// </summary>
        public int paidTraksCount { get; set; }
        public int downTraksCount { get; set; }
        public string acquistionTime { get; set; }
        public GetPaidGoodsContentAlbum album { get; set; }
        public string orderId { get; set; }
        public string goodType { get; set; }
    }
}
