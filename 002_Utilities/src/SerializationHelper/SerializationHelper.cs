using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using Utilities.LogHelper;

namespace Utilities.SerializationHelper
{
    public class SerializationHelper
    {

        /// <summary>
        /// 对象存文件 压缩
        /// </summary>
        /// <param name="target"></param>
        /// <param name="filePath"></param>
        /// <param name="fileMode"></param>
        /// <returns></returns>
        public static bool Serialize(object target, string filePath, FileMode fileMode)
        {
            if (target == null)
                return false;

            try
            {
                using (var stream = new MemoryStream())
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Serialize(stream, target);

                    byte[] bytes = stream.GetBuffer();
                    using (var fs = new FileStream(filePath, fileMode, FileAccess.Write))//directory out of exsite.
                    {
                        using (var gzf = new GZipStream(fs, CompressionMode.Compress))
                        {
                            gzf.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LogHelper.LogHelper.Info(ex.StackTrace);
                return false;
            }
            return true;

        }

        public static object Deserialize(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }

            Byte[] bytes = System.IO.File.ReadAllBytes(filePath);
            if (bytes == null)
            {
                return null;
            }
            else
            {
                try
                {
                    using (var gzs = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
                    {
                        using (MemoryStream originalStream = new MemoryStream())
                        {
                            byte[] buffer = new byte[1024 * 4];
                            int length = 0;
                            while ((length = gzs.Read(buffer, 0, buffer.Length)) != 0)
                            {
                                originalStream.Write(buffer, 0, length);
                            }

                            BinaryFormatter bf = new BinaryFormatter();
                            originalStream.Position = 0;
                            return bf.Deserialize(originalStream);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    LogHelper.LogHelper.Info(ex.StackTrace);
                    return null;
                }
            }
        }
    }
}
