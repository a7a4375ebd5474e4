/*
 * The read request and the delete request share one content type, so both send only the message id
 * and differ just in their class.
 */
namespace HttpService.Models.Request
{
    /// <summary>
    /// 设置消息已读的请求参数
    /// </summary>
    public class MessageReadRequest
    {
        public Header header { get; set; }
        public MessageRequestContent content { get; set; }
    }
    /// <summary>
    /// 删除消息已读请求参数
    /// </summary>
    public class MessageDeletedRequest
    {
        public Header header { get; set; }
        public MessageRequestContent content { get; set; }
    }
    public class MessageRequestContent
    {
        public int messageId { get; set; }
    }
}
