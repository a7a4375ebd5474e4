/*
 * Downloads a URL to a local file with resume support. A first request learns the server length,
 * an existing partial file is continued through a Range request, and a shared static flag can
 * abort the copy loop. Once the transfer starts, errors are logged and reported as false rather
 * than thrown.
 */
using System;
using System.IO;
using System.Net;
using Utilities.LogHelper;
namespace HttpService
{
    public class HttpDownload
    {
        /// <summary>
        /// Checked before each buffer is written. When it is set, Download closes both streams and
        /// returns false, leaving the partial file for a later resume; Download itself never clears
        /// the flag.
        /// </summary>
        public static bool StopDownload;
        /// <summary>
        /// 下载指定url的文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="localfile"></param>
        /// <returns>true-下载成功，反之下载失败</returns>
        public static bool Download(string url, string localfile)
        {
            bool flag = false;
            long startPos = 0;
            long fileLength = 0;
            FileStream fStream = null;
            Stream resStream = null;
            // A result of 0 means the request failed or the server did not answer 200; -1 means
            // the response carried no Content-Length.
            long serverLength = GetHttpLength(url);

            if (serverLength == 0)
            {
                LogHelper.Info("远程文件不存在");
                return false;
            }

            // Opening or creating the local file happens outside the try block, so errors here
            // reach the caller instead of producing false.
            if (File.Exists(localfile))
            {
                // OpenWrite keeps the existing bytes and starts at position 0, so the Seek below,
                // taken from the current position, moves to the end of the file.
                fStream = File.OpenWrite(localfile);
                startPos = fStream.Length;
                // A local file at least as long as the reported server length counts as finished
                // without any download. With no length reported (-1) the download is resumed.
                if (serverLength != -1 && startPos >= serverLength)
                {
                    fStream.Close();
                    return true;
                }
                fStream.Seek(startPos, SeekOrigin.Current);
            }
            else
            {
                //file not exist,create
                fStream = new FileStream(localfile, FileMode.Create);
                startPos = 0;
            }
            try
            {
                //open http file stream
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url);
                if (startPos > 0)
                {
                    // Requests only the bytes from startPos to the end; for example, 4096 bytes
                    // already on disk requests the range bytes=4096-.
                    httpReq.AddRange(startPos);
                }
                HttpWebResponse res = (HttpWebResponse)httpReq.GetResponse();
                // A server that ignores the Range answers 200 with the whole file: start it again.
                if (res.StatusCode != HttpStatusCode.PartialContent)
                {
                    fStream.SetLength(0);
                    startPos = 0;
                }
                resStream = res.GetResponseStream();

                //download and save
                byte[] buffer = new byte[512];
                int downLength = resStream.Read(buffer, 0, buffer.Length);
                fileLength = startPos;
                while (downLength > 0)
                {
                    if (StopDownload)
                    {
                        fStream.Close();
                        resStream.Close();
                        return false;
                    }
                    fileLength += downLength;
                    fStream.Write(buffer, 0, downLength);
                    downLength = resStream.Read(buffer, 0, buffer.Length);
                }
                fStream.Close();
                resStream.Close();
                flag = true;
                FileInfo finfo = new FileInfo(localfile);
                // Every completed file receives the same fixed creation and last-write timestamps.
                finfo.CreationTime = new DateTime(2000, 12, 12, 0, 0, 0);
                finfo.LastWriteTime = new DateTime(2000, 12, 12, 0, 0, 0);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                LogHelper.Info(ex.StackTrace);
                fStream.Close();
                // resStream is still null if the failure happened before the response stream was
                // obtained.
                resStream?.Close();
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// 获取http长度
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private static long GetHttpLength(string url)
        {
            long length = 0;
            try
            {
                // Issues a full GET only to read the status and length headers, then closes the
                // response without reading the body.
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url);//创建URL请求
                HttpWebResponse res = (HttpWebResponse)httpReq.GetResponse();//获取响应  
                if (res.StatusCode == HttpStatusCode.OK)
                {
                    length = res.ContentLength;
                }
                res.Close();
                return length;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                LogHelper.Info(ex.StackTrace);
                return length;
            }
        }
    }
}
