// Replacement of the vendor's API server: the HTTP side. JSON endpoints at /api/<Name> (POST, the
// request and reply shapes of HttpService's models), web pages at /page/<Name>, stream segments
// at [/<time>/<MD5>]/segment/<indexId>/<n>.wav, bought tracks at /download/<orderId>/<id>.wav and
// the blank placeholder that every cover, banner and avatar is at /icon.png (there is no art).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using HttpService;
using HttpService.Models.Response;

namespace ApiServer
{
    public partial class Server : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Func<string, object>> _api = new Dictionary<string, Func<string, object>>();
        private readonly object _gate = new object();
        /// <summary>
        /// scheme://host:port of the request being served, for the URLs written into replies.
        /// </summary>
        private string _site;
        /// <summary>
        /// A 1x1 light grey PNG.
        /// </summary>
        private static readonly byte[] BlankIcon = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGN4AAAA4gDhFXZEAAAAAABJRU5ErkJggg==");

        public Server(string dataFile)
        {
            Load(dataFile);
            Register();
        }

        /// <summary>
        /// Listens on the address HttpConnection.xml names (loopback).
        /// </summary>
        public void Start()
        {
            _listener.Prefixes.Add(Constant.BusinessServerAddress + "/");
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void OnContext(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(ar);
                _listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            try
            {
                Serve(context.Request, context.Response);
            }
            catch (Exception ex)
            {
                // The client closed the connection early (a length probe), or a job failed.
                Console.WriteLine(context.Request.Url.AbsolutePath + ": " + ex.Message);
                try { context.Response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { context.Response.Close(); } catch (Exception) { }
            }
        }

        private void Serve(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;
            Match m;
            if ((m = Regex.Match(path, @"^/api/(\w+)$")).Success && _api.TryGetValue(m.Groups[1].Value, out var job))
            {
                string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                if (request.ContentType != null && request.ContentType.StartsWith("multipart/form-data"))
                {
                    body = FormToJson(body, request.ContentType);
                }
                object reply;
                lock (_gate)
                {
                    _site = request.Url.GetLeftPart(UriPartial.Authority);
                    try
                    {
                        reply = job(body);
                    }
                    catch (Refused r)
                    {
                        reply = new Refusal { result = new ResponseResult { code = "0", msg = r.Message } };
                    }
                }
                var json = new MemoryStream();
                new DataContractJsonSerializer(reply.GetType()).WriteObject(json, reply);
                // Missing art is the blank placeholder: every empty icon field sent points at it.
                string text = Regex.Replace(Encoding.UTF8.GetString(json.ToArray()), "\"(\\w*[Ii]con\\w*)\":(\"\"|null)",
                    "\"$1\":\"" + request.Url.GetLeftPart(UriPartial.Authority) + "/icon.png\"");
                Send(response, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(text));
            }
            else if (path == "/icon.png")
            {
                Send(response, 200, "image/png", BlankIcon);
            }
            else if ((m = Regex.Match(path, @"^/page/(\w+)$")).Success && Page(m.Groups[1].Value) is string html)
            {
                Send(response, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html));
            }
            else if ((m = Regex.Match(path, @"^(/\d{12}/[0-9A-F]{32})?/segment/(\d+)/(\d+)\.wav$")).Success
                     && SegmentFile(int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value)) is byte[] segment)
            {
                SendFile(request, response, segment);
            }
            else if ((m = Regex.Match(path, @"^/download/(\w+)/(\d+)\.wav$")).Success
                     && DownloadFile(m.Groups[1].Value, int.Parse(m.Groups[2].Value)) is byte[] file)
            {
                SendFile(request, response, file);
            }
            else
            {
                Send(response, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
            }
        }

        private static void Send(HttpListenerResponse response, int status, string type, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// A whole file with its Content-Length, or from a "Range: bytes=N-[M]" on, as 206.
        /// </summary>
        private static void SendFile(HttpListenerRequest request, HttpListenerResponse response, byte[] file)
        {
            var range = Regex.Match(request.Headers["Range"] ?? "", @"^bytes=(\d+)-(\d*)$");
            if (!range.Success)
            {
                Send(response, 200, "audio/wav", file);
                return;
            }
            long from = long.Parse(range.Groups[1].Value);
            long to = range.Groups[2].Value == "" ? file.Length - 1 : Math.Min(long.Parse(range.Groups[2].Value), file.Length - 1);
            if (from > to)
            {
                response.AddHeader("Content-Range", "bytes */" + file.Length);
                Send(response, 416, "text/plain", new byte[0]);
                return;
            }
            response.AddHeader("Content-Range", "bytes " + from + "-" + to + "/" + file.Length);
            var rest = new byte[to - from + 1];
            Array.Copy(file, from, rest, 0, rest.Length);
            Send(response, 206, "audio/wav", rest);
        }

        /// <summary>
        /// The fields of a multipart form (the feedback upload) as a JSON object of strings.
        /// </summary>
        private static string FormToJson(string body, string contentType)
        {
            var fields = new Dictionary<string, string>();
            string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
            foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int split = part.IndexOf("\r\n\r\n");
                var name = Regex.Match(part, "name=\"([^\"]+)\"");
                if (split > 0 && name.Success && !part.Substring(0, split).Contains("filename="))
                {
                    fields[name.Groups[1].Value] = part.Substring(split + 4).TrimEnd('\r', '\n');
                }
            }
            var json = new MemoryStream();
            new DataContractJsonSerializer(typeof(Dictionary<string, string>), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true }).WriteObject(json, fields);
            return Encoding.UTF8.GetString(json.ToArray());
        }

        /// <summary>
        /// The request body as T (the client's request models); an empty body gives null.
        /// </summary>
        private static T Read<T>(string body) where T : class
        {
            if (string.IsNullOrWhiteSpace(body))
            {
                return null;
            }
            return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(body)));
        }

        private void On<T>(string name, Func<T, object> job) where T : class
        {
            _api[name] = body => job(Read<T>(body));
        }

        private static ResponseResult Ok => new ResponseResult { code = "1", msg = "" };

        /// <summary>
        /// A refusal: the reply becomes result.code "0" with the message.
        /// </summary>
        public class Refused : Exception
        {
            public Refused(string message) : base(message) { }
        }

        public class Refusal
        {
            public ResponseResult result { get; set; }
        }

        private string Page(string name)
        {
            lock (_gate)
            {
                var lines = new List<string>();
                string title;
                if (name == "Download")
                {
                    title = "下载";
                    foreach (var v in _data.versions.OrderByDescending(x => x.versionCode))
                    {
                        lines.Add(v.prodName + " " + v.versionName + " (" + v.releaseTime + "): " + v.releaseNote + " No installer is hosted by this stand-in.");
                    }
                }
                else
                {
                    var page = _data.pages.FirstOrDefault(p => p.name == name);
                    if (page == null)
                    {
                        return null;
                    }
                    title = page.title;
                    lines.AddRange(page.body);
                }
                return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title) + "</title></head><body><h1>"
                       + WebUtility.HtmlEncode(title) + "</h1>" + string.Concat(lines.Select(l => "<p>" + WebUtility.HtmlEncode(l) + "</p>")) + "</body></html>";
            }
        }

        // Test-only: billing state no start, setting or data file sets.

        /// <summary>
        /// Makes the user a member of the grade (100 or 200) for the days given.
        /// </summary>
        public void SetMembership(string sonySelectId, int grade, int days, bool renewal)
        {
            lock (_gate)
            {
                var a = _accounts[sonySelectId];
                a.Grade = grade;
                a.MemberEnd = DateTime.Now.AddDays(days);
                a.Renewal = renewal;
            }
        }

        /// <summary>
        /// Records that the user bought the album; returns the order id.
        /// </summary>
        public string AddBoughtAlbum(string sonySelectId, int albumId)
        {
            lock (_gate)
            {
                var order = new Order { OrderId = "O" + (++_lastId), AlbumId = albumId, Time = DateTime.Now };
                _accounts[sonySelectId].Orders.Add(order);
                return order.OrderId;
            }
        }

        /// <summary>
        /// Makes a coupon code exchangeable once: an experience coupon when experienceDays &gt; 0,
        /// else a discount coupon of the rate for the grade.
        /// </summary>
        public void AddCouponCode(string code, string title, int experienceDays, double discountRate = 0, int grade = 0)
        {
            lock (_gate)
            {
                _couponCodes[code] = experienceDays > 0
                    ? (object)new UserAvailableExperienceCouponsItem { title = title, experienceDays = experienceDays, description = experienceDays + "天会员体验" }
                    : new UserAvailableDiscountCouponsItem { title = title, discountRate = discountRate, discountRateText = discountRate * 10 + "折", grade = grade, gradeName = GradeName(grade), description = title };
            }
        }
    }
}
