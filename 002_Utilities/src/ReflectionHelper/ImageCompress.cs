/*
 * Re-encodes an image into bytes at a chosen quality, using the installed GDI+ encoder that
 * matches the image's original format. It also turns such bytes back into an Image.
 */
using System;
using System.Drawing.Imaging;
using System.IO;

namespace Utilities.ReflectionHelper
{
    public static class ImageCompress
    {
        /// <summary>
        /// 图片压缩
        /// </summary>
        /// <param name="img">图片</param>
        /// <param name="quality">压缩质量比例 0~100</param>
        /// <returns></returns>
        public static byte[] CompressionImage(System.Drawing.Image img, long quality)
        {
            // The pixels are copied into a new Bitmap, but the encoder is chosen from the source's
            // RawFormat, so a JPEG source is written again as JPEG at the given quality.
            using (var srcBmp = new System.Drawing.Bitmap(img))
            {
                ImageCodecInfo myImageCodecInfo = GetEncoder(img.RawFormat);
                Encoder myEncoder = Encoder.Quality;
                EncoderParameters myEncoderParameters = new EncoderParameters(1);
                EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, quality);
                myEncoderParameters.Param[0] = myEncoderParameter;
                using (var stream = new MemoryStream())
                {
                    try
                    {
                        srcBmp.Save(stream, myImageCodecInfo, myEncoderParameters);
                    }
                    finally
                    {
                        myEncoderParameters.Dispose();
                        myEncoderParameter.Dispose();
                    }
                    return stream.ToArray();
                }
                
            }
        }

        /// <summary>
        /// Encoders are matched by format GUID. Null comes back when no installed encoder handles
        /// the format, and that null is what reaches Save.
        /// </summary>
        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        public static System.Drawing.Image BytesToImage(byte[] buffer)
        {
            // The stream is not disposed because GDI+ keeps reading from it for as long as the
            // returned Image lives. Closing it first would break later use of the image.
            MemoryStream ms = new MemoryStream(buffer);

            System.Drawing.Image image = System.Drawing.Image.FromStream(ms);

            return image;
        }

    }


}
