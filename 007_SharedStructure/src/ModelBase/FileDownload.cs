using System;
using System.IO;
using System.Net;
using Utilities.LogHelper;

namespace SharedStructure.ModelBase
{
    /// <summary>
    /// 下载状态 of a track in the download lists; 0 is not downloaded.
    /// </summary>
    public enum DownloadState
    {
        Downloading = 1,
        Downloaded = 2,
        Pause = 3
    }

    /// <summary>
    /// One track's resumable download, the per-instance form of HttpService.HttpDownload. The bytes
    /// go to the extension-less localfile (an existing file counts as the bytes already received);
    /// when all are in, the file is renamed to localfile plus the URL's extension and percent is 100.
    /// </summary>
    public class FileDownload
    {
        public int musicId { get; set; }
        public string localfile { get; set; }
        public string downloadUrl { get; set; }

        /// <summary>
        /// Queued behind the two running downloads
        /// </summary>
        public bool waited { get; set; }

        public double percent { get; set; }

        /// <summary>
        /// Stops the download at the next chunk; the partial file is kept for a later resume
        /// </summary>
        public bool StopDownload { get; set; }

        /// <summary>
        /// With StopDownload: the partial file is deleted once the download has stopped
        /// </summary>
        public bool delete { get; set; }

        /// <summary>
        /// 下载指定url的文件
        /// </summary>
        /// <returns>true-下载成功，反之下载失败</returns>
        public bool Download(string url)
        {
            long serverLength = GetHttpLength(url);
            if (serverLength <= 0)
            {
                LogHelper.Info("远程文件不存在");
                return false;
            }

            FileStream fStream = null;
            Stream resStream = null;
            try
            {
                fStream = new FileStream(localfile, FileMode.OpenOrCreate, FileAccess.Write);
                long fileLength = fStream.Length;
                fStream.Seek(fileLength, SeekOrigin.Begin);
                if (fileLength < serverLength)
                {
                    HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url);
                    if (fileLength > 0)
                    {
                        httpReq.AddRange(fileLength);
                    }
                    HttpWebResponse res = (HttpWebResponse)httpReq.GetResponse();
                    // A server that ignores the Range answers 200 with the whole file: start it again.
                    if (res.StatusCode != HttpStatusCode.PartialContent)
                    {
                        fStream.SetLength(0);
                        fileLength = 0;
                    }
                    resStream = res.GetResponseStream();

                    byte[] buffer = new byte[512];
                    int downLength;
                    while ((downLength = resStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (StopDownload)
                        {
                            fStream.Close();
                            if (delete)
                            {
                                File.Delete(localfile);
                            }
                            return false;
                        }
                        fStream.Write(buffer, 0, downLength);
                        fileLength += downLength;
                        // 100 is set only once the file has its final name.
                        if (fileLength < serverLength)
                        {
                            percent = fileLength * 100.0 / serverLength;
                        }
                    }
                }
                fStream.Close();
                File.Move(localfile, localfile + Path.GetExtension(url));
                percent = 100;
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                LogHelper.Info(ex.StackTrace);
                return false;
            }
            finally
            {
                fStream?.Close();
                resStream?.Close();
            }
        }

        /// <summary>
        /// Share of the track already in localfile, 0 to 100
        /// </summary>
        public static double GetPercent(string url, string localfile, int musicId)
        {
            long serverLength = GetHttpLength(url);
            if (serverLength <= 0 || !File.Exists(localfile))
            {
                return 0;
            }
            return Math.Min(100, new FileInfo(localfile).Length * 100.0 / serverLength);
        }

        /// <summary>
        /// 获取http长度
        /// </summary>
        private static long GetHttpLength(string url)
        {
            long length = 0;
            try
            {
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url);
                HttpWebResponse res = (HttpWebResponse)httpReq.GetResponse();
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
