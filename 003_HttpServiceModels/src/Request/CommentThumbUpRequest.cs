/*
 * Comment thumb-up request whose content pairs the comment id with a Boolean isThumbUp rather than
 * an integer value.
 */
using System;

namespace HttpService.Models.Request
{
    public class CommentThumbUpRequest
    {
        public Header header { get; set; }
        public CommentThumbUpContent content { get; set; }
    }

    public class CommentThumbUpContent
    {
        public int commentId { get; set; }
        public Boolean isThumbUp { get; set; }
    }
}
