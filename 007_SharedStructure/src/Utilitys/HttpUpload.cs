/*
 * Builds a multipart/form-data body by hand from the stored fields and sends it in one request
 * with WebClient. Success comes back as the bool and the server's text through the out parameter;
 * any exception is logged and gives false.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Utilities.LogHelper;

namespace SharedStructure.Utilitys
{
    /// <summary>
    /// 表单上传: posts the fields set with SetFieldValue as a multipart/form-data form.
    /// </summary>
    public class HttpUpload
    {
        private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

        public void SetFieldValue(string key, string value)
        {
            // The indexer replaces an earlier value for the same key, so each key is sent once,
            // with its latest value.
            _fields[key] = value;
        }

        /// <summary>
        /// 上传
        /// </summary>
        /// <param name="response">the server's reply text</param>
        /// <returns>true-上传成功，反之上传失败</returns>
        public bool Upload(string url, out string response)
        {
            // Boundary made from the current time's ticks in hexadecimal.
            string boundary = "----" + DateTime.Now.Ticks.ToString("x");
            var body = new StringBuilder();
            foreach (var field in _fields)
            {
                body.Append("--").Append(boundary).Append("\r\n");
                body.Append("Content-Disposition: form-data; name=\"").Append(field.Key).Append("\"\r\n\r\n");
                body.Append(field.Value).Append("\r\n");
            }
            // The closing boundary ends in "--". With no fields, this line is the whole body.
            body.Append("--").Append(boundary).Append("--\r\n");

            try
            {
                using (var client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "multipart/form-data; boundary=" + boundary;
                    // UploadString sends the string with POST, encoded by client.Encoding, here
                    // UTF-8.
                    response = client.UploadString(url, body.ToString());
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                // The out parameter must be assigned on every path, so a failure gives an empty
                // string.
                response = "";
                return false;
            }
        }
    }
}
