/*
 * Album detail request whose content carries the album id as a string, not as the int used by the
 * other album requests.
 */
using System;

namespace HttpService.Models.Request
{
    public class AlbumDetailRequest
    {
        public Header header { get; set; }
        public AlbumDetailRequestContent content { get; set; }
    }

    public class AlbumDetailRequestContent
    {
        public String albumId { get; set; }
    }
}
