/*
 * Decrypts data with AES along two paths. An encrypted file is decrypted in ECB mode with a key
 * given as hex, and the plain bytes are written to a temp copy whose path is returned. Base64 text
 * is decrypted in CBC mode with a key and IV that are each extended by the key3 and iv3 constants.
 * The rest produces signatures: a URL rewritten with a minute timestamp and an MD5 digest, and an
 * HMAC-SHA256 hex string under a salted key. No state is shared beyond those constants.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Utilities.AesHelper
{
    public class AesHelper
    {

        /// <summary>
        /// The output goes to &lt;temp&gt;\sntemp\ under the input's file name, so two inputs with
        /// the same name from different folders overwrite each other's decrypted copy.
        /// </summary>
        public static string DecryptSegment(string path, string key)
        {
            FileStream fileStream = new FileStream(path, FileMode.Open);
            byte[] fileBytes = new byte[fileStream.Length];
            fileStream.Read(fileBytes, 0, fileBytes.Length);
            fileStream.Close();

            byte[] decryptBytes = AesDecrypt(fileBytes, GetKeyFromHexStr(key));
            string tempPath = System.IO.Path.GetTempPath() + "sntemp\\";

            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }

            string fileName = tempPath + System.IO.Path.GetFileName(path);
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            FileStream fileStream2 = new FileStream(fileName, FileMode.Create);
            fileStream2.Write(decryptBytes, 0, decryptBytes.Length);
            fileStream2.Flush();
            fileStream2.Close();
            return fileName;
        }

        /// <summary>
        /// Each pair of hex digits becomes one byte, high digit first: "0aFF" gives 0x0A
        /// (0&lt;&lt;4|10) and then 0xFF (15&lt;&lt;4|15). An odd-length string drops its last
        /// digit. The byte count sets the AES size, so 32 digits give a 16-byte key.
        /// </summary>
        private static byte[] GetKeyFromHexStr(string hexString)
        {
            var len = hexString.Length / 2;
            char[] charArr = hexString.ToCharArray();
            var bytes = new byte[len];
            for (int i = 0; i < len; i++)
            {
                var pos = i * 2;
                bytes[i] = (byte)(charToByte(charArr[pos]) << 4 | charToByte(charArr[pos + 1]));
            }
            return bytes;
        }

        private static int charToByte(char c)
        {
            return (byte)"0123456789abcdef".IndexOf(char.ToLowerInvariant(c));
        }

        /// <summary>
        /// AES decrypt
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key">bytes[] of the key</param>
        /// <returns></returns>
        private static byte[] AesDecrypt(byte[] str, byte[] key)
        {
            // ECB takes no IV. The runtime accepts only 16, 24 or 32 key bytes.
            // TransformFinalBlock decrypts the whole buffer in one call, strips the PKCS7 padding
            // and throws CryptographicException when that padding does not check out.
            RijndaelManaged rm = new RijndaelManaged()
            {
                Key = key,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            ICryptoTransform cTransform = rm.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(str, 0, str.Length);
            return resultArray;
        }


        public static string AESDecrypt(string text, string password, string iv)
        {
            RijndaelManaged aes = new RijndaelManaged();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.KeySize = 128;
            aes.BlockSize = 128;

            byte[] src = Convert.FromBase64String(text);

            // The key is the UTF-8 form of password plus key3, fitted to 16 bytes. A 10-byte
            // result leaves the last 6 key bytes zero, and a 20-byte result keeps only its first
            // 16.
            byte[] keyBytes = Encoding.UTF8.GetBytes(password + key3);

            byte[] keyBytes16 = new byte[16];
            int len = keyBytes.Length;
            if (len > keyBytes16.Length)
            {
                len = keyBytes16.Length;
            }
            Array.Copy(keyBytes, keyBytes16, len);
            aes.Key = keyBytes16;

            // Unlike the key, the IV is not fitted to size: the UTF-8 bytes of iv plus iv3 must
            // come to exactly 16 for the 128-bit block, or setting IV throws.
            byte[] ivBytes = Encoding.UTF8.GetBytes(iv + iv3);
            aes.IV = ivBytes;

            ICryptoTransform transform = aes.CreateDecryptor();

            byte[] dest = transform.TransformFinalBlock(src, 0, src.Length);

            return Encoding.UTF8.GetString(dest);
        }

        #region 播放地址加密
        private static string key3 = "<KEY>";
        private static string iv3 = "<IV3>";
        public static string AuthEncrypt(string content, string key)
        {
            try
            {
                Uri uri = new Uri(content);
                string path = uri.PathAndQuery;
                string oldHost = uri.Scheme + "://" + uri.Authority;
                string time = System.DateTime.Now.ToString("yyyyMMddHHmm");
                string md5 = EncryptMD5((key + time + path));
                string url = oldHost + "/" + time + "/" + md5 + path;
                return url;
            }
            catch (Exception) { }
            return "";

        }

        /// <summary>
        /// Dashes are removed from BitConverter's output, leaving 32 uppercase hex characters. The
        /// input is encoded with Encoding.Default, the system code page, rather than UTF-8.
        /// </summary>
        private static string EncryptMD5(string s)
        {

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.Default.GetBytes(s))).Replace("-", "");
        }
        #endregion


        #region hmac256
        /// <summary>
        /// The result is 64 lowercase hex characters, unlike the uppercase MD5 form. The salt goes
        /// onto the key, not the content.
        /// </summary>
        public static string HmacSHA256(string content, string key)
        {
            string strSun = string.Empty;
            key = key + "<HMAC_SALT>";//盐
            using (HMACSHA256 hmac256 = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                strSun = BytesToHex(hmac256.ComputeHash(Encoding.UTF8.GetBytes(content)));
            }
            return strSun;
        }

        /// <summary>
        /// byte[]转16进制字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private static string BytesToHex(Byte[] bytes)
        {
            string hexStr = string.Empty;

            if (bytes != null)
            {
                StringBuilder strB = new StringBuilder();

                foreach (Byte b in bytes)
                {
                    strB.AppendFormat("{0:x2}", b);
                }

                hexStr = strB.ToString();
            }

            return hexStr;
        }
        #endregion

    }
}
