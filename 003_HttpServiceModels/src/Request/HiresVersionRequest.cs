/*
 * Version query request; its content names the product through the prodName string.
 */
using System;

namespace HttpService.Models.Request
{
    public class HiresVersionRequest
    {
        public Header header { get; set; }
        public HiresVersionRequestContent content { get; set; }
    }
    public class HiresVersionRequestContent
    {
        public String prodName { get; set; }
    }
}
