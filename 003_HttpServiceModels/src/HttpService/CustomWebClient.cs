/*
 * Posts a string to a URL off the calling thread and deserializes the JSON reply into T. If the
 * call exceeds 60 seconds or fails, it instead returns a reply-shaped object with code "0" and a
 * message.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Utilities.JsonTools;
using Utilities.LogHelper;

namespace HttpService
{
    public class CustomWebClient<T> : WebClient where T : class
    {
        private int _timeOut = 60000;//60S超时
        public CustomWebClient()
        {
            Encoding = System.Text.Encoding.UTF8;
        }

        public Task<T> PostTask(Uri address, string data)
        {
            return Task.Run(() =>
            {
                try
                {
                    CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
                    var cancelToken = cancelTokenSource.Token;
                    T rt = null;

                    // The outer task waits up to _timeOut; false means the upload had not finished
                    // in time.
                    if (!Task.Factory.StartNew(() =>
                    {
                        string result = UploadString(address, data);
                        rt=result.JsonToObject<T>();
                    }, cancelToken).Wait(_timeOut, cancelTokenSource.Token))//返回是否终止
                    {
                        cancelTokenSource.Cancel();
                        return "{ \"result\": {\"code\": \"0\",\"msg\": \"服务器请求超时，请稍后重试！\"}, \"content\": {} }".JsonToObject<T>();
                    }
                    return rt;
               }
                catch (Exception ex)
                {
                    // A fault in the inner task reaches this catch through Wait as an
                    // AggregateException, so msg carries that wrapper's message.
                    LogHelper.Info(ex.StackTrace);
                    return ("{ \"result\": {\"code\": \"0\",\"msg\": " + ex.Message.ObjectToJson() + "}, \"content\": {} }").JsonToObject<T>();
                }
            });
        }
    }
}
